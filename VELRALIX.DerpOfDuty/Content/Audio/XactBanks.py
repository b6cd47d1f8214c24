#!/usr/bin/env python3
# Placeholder XACT banks (missing art): writes DerpOfDuty.xgs, DerpOfDuty.xwb and DerpOfDuty.xsb
# into the folder named by the first argument. Every cue plays one silent 16-bit mono wave,
# looped forever, in the category "Music". The layout is the one MonoGame's XACT readers read
# (AudioEngine, WaveBank, SoundBank, XactSound, XactClip); fields they skip are left 0.
# Run by Audio.targets during the game's build.
import os
import struct
import sys

# Every music cue the game and the level play. Add a name here to add a cue.
CUES = ["Episode.3.Menu.Music", "Episode.3.Map.Music", "Episode.3.Stage.Music"]

CATEGORIES = ["Global", "Default", "Music"]
BANK = "DerpOfDuty"
RATE = 22050
SAMPLES = RATE // 4          # a quarter of a second of silence
VOLUME_0DB = 0xB4            # XACT's byte for 0 dB


def names(lst):
	return b"".join(s.encode("ascii") + b"\0" for s in lst)


def xgs():
	# Category: max instances, fade in/out (ms), instance flags, (unread), volume, visibility.
	# "Music" keeps one instance and replaces the oldest (2 << 3): a new music cue stops the last.
	cats = b"".join(struct.pack("<BHHBHBB", 1 if c == "Music" else 0xFF, 0, 0, 2 << 3 if c == "Music" else 0,
								0, VOLUME_0DB, 0x03 if c == "Music" else 0x02) for c in CATEGORIES)
	head = 77
	return struct.pack("<4sHHHIIBHHHHHHHIIIIIIIIIII", b"XGSF", 0, 42, 0, 0, 0, 0,
					   len(CATEGORIES), 0, 0, 0, 0, 0, 0,
					   head, 0, 0, 0, 0, 0, head + len(cats), 0, 0, 0, 0) + cats + names(CATEGORIES)


def xwb():
	data = bytes(SAMPLES * 2)
	# Mini format: PCM (0), 1 channel, rate, block align 2, 16 bits per sample.
	fmt = 0 | 1 << 2 | RATE << 5 | 2 << 23 | 1 << 31
	bankData = struct.pack("<II64sIII", 0, 1, BANK.encode("ascii"), 24, 0, 0)
	entry = struct.pack("<IIIIII", 0, fmt, 0, len(data), 0, 0)
	head = 52
	segments = [(head, len(bankData)), (head + len(bankData), len(entry)), (0, 0), (0, 0),
				(head + len(bankData) + len(entry), len(data))]
	return (struct.pack("<4sII", b"WBND", 46, 44) + b"".join(struct.pack("<II", *s) for s in segments)
			+ bankData + entry + data)


def xsb():
	head = 74
	bankNames = struct.pack("<64s", BANK.encode("ascii"))
	cueNames = names(CUES)
	cuesAt = head + len(bankNames) + len(cueNames)
	soundAt = cuesAt + 5 * len(CUES)
	clipAt = soundAt + 10 + 9      # after the sound (10 bytes) and its one clip entry (9)
	# Each simple cue: flags, offset of its sound (all share one).
	cues = b"".join(struct.pack("<BI", 0, soundAt) for _ in CUES)
	# Complex sound (flag 1) in "Music": volume, pitch, priority, filter, one clip
	# (volume, offset of its events, filter).
	sound = struct.pack("<BHBhBHB", 1, CATEGORIES.index("Music"), VOLUME_0DB, 0, 0, 0, 1) \
		+ struct.pack("<BIHH", VOLUME_0DB, clipAt, 0, 0)
	# One event: play wave (id 1) at time 0, track 0 of wave bank 0, loop count 255 = forever.
	clip = struct.pack("<BIHBBHBBHH", 1, 1, 0, 0, 0, 0, 0, 255, 0, 0)
	return struct.pack("<4sHHHIIBHHHHBHHHIIIIIIIIII", b"SDBK", 0, 43, 0, 0, 0, 0,
					   len(CUES), 0, 0, 0, 1, 0, len(cueNames), 0,
					   cuesAt, 0, head + len(bankNames), 0, 0, 0, head, 0, 0, 0) \
		+ bankNames + cueNames + cues + sound + clip


os.makedirs(sys.argv[1], exist_ok=True)
for ext, make in (("xgs", xgs), ("xwb", xwb), ("xsb", xsb)):
	with open(os.path.join(sys.argv[1], BANK + "." + ext), "wb") as f:
		f.write(make())
