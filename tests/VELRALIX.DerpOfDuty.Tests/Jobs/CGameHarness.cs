using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.GSM.Screens;

namespace VELRALIX.DerpOfDuty.Tests.Jobs
{
	/// <summary>
	/// The one game of the test process, built and run as Program runs it, on a thread of its own.
	/// The harness is a component of that game: between Updates it runs the steps that tests queue,
	/// each a condition tried once an Update until it holds. Buttons go through CTestPad.
	/// </summary>
	internal sealed class CGameHarness : DrawableGameComponent
	{
		#region Fields
		private static CGameHarness m_pCGameHarness;
		private static Thread m_pThread;
		private readonly Queue<(Func<bool> pStep, TaskCompletionSource<bool> pDone)> m_pStepQueue = new Queue<(Func<bool>, TaskCompletionSource<bool>)>();
		private readonly DerpOfDuty m_pGame;
		private Exception m_pCrashException;
		private volatile int m_iDrawCount;
		#endregion

		private CGameHarness(DerpOfDuty pGame) : base(pGame)
		{
			m_pGame = pGame;
		}

		/// <summary>
		/// Starts the game on first use; every test shares it, as a player keeps one game running.
		/// </summary>
		public static CGameHarness Get()
		{
			lock (typeof(CGameHarness))
			{
				if (m_pCGameHarness == null)
				{
					ManualResetEventSlim pReady = new ManualResetEventSlim();
					m_pThread = new Thread(() =>
					{
						DerpOfDuty pGame = new DerpOfDuty(new string[0]);
						m_pCGameHarness = new CGameHarness(pGame);
						pGame.Components.Add(m_pCGameHarness);
						pReady.Set();
						pGame.Run();
					}) { IsBackground = true };
					m_pThread.Start();
					pReady.Wait();
					// The start screen takes Start once its loading steps are done.
					m_pCGameHarness.Until(() => m_pCGameHarness.Top is CStartScreen pStart && (StartScreenEnum)Field(pStart, "m_pStartScreenEnum") == StartScreenEnum.Processing, 60);
				}
				return m_pCGameHarness;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			CTestPad.Attach();
		}

		#region Steps
		public override void Update(GameTime pGameTime)
		{
			Exception pCrashException = m_pCrashException;
			if (pCrashException != null)
			{
				m_pCrashException = null;
				throw pCrashException;
			}
			lock (m_pStepQueue)
			{
				if (m_pStepQueue.Count == 0)
					return;
				var pEntry = m_pStepQueue.Peek();
				try
				{
					if (!pEntry.pStep())
						return;
					m_pStepQueue.Dequeue();
					pEntry.pDone.SetResult(true);
				}
				catch (Exception pException)
				{
					m_pStepQueue.Dequeue();
					pEntry.pDone.SetException(pException);
				}
			}
		}

		/// <summary>
		/// Waits until the condition, tried on the game's thread once an Update, holds.
		/// </summary>
		public void Until(Func<bool> pCondition, double fSeconds = 20)
		{
			TaskCompletionSource<bool> pDone = new TaskCompletionSource<bool>();
			lock (m_pStepQueue)
			{
				m_pStepQueue.Enqueue((pCondition, pDone));
			}
			if (!pDone.Task.Wait(TimeSpan.FromSeconds(fSeconds)))
			{
				lock (m_pStepQueue)
				{
					m_pStepQueue.Clear();
				}
				throw new TimeoutException("Not reached in " + fSeconds + " s; screens: " + string.Join(", ", Screens.Select(p => p.GetType().Name + " " + p.ScreenState + (p.IsExiting ? " exiting" : ""))));
			}
		}

		public void Do(Action pAction)
		{
			Until(() => { pAction(); return true; });
		}

		public T Get<T>(Func<T> pFunction)
		{
			T pValue = default(T);
			Until(() => { pValue = pFunction(); return true; });
			return pValue;
		}

		/// <summary>
		/// One Draw per Tick: a slow Tick runs several Updates but reads the pad once, so frames
		/// are counted here.
		/// </summary>
		public override void Draw(GameTime pGameTime)
		{
			m_iDrawCount++;
		}

		public void Frames(int iCount)
		{
			int iEnd = m_iDrawCount + iCount;
			Until(() => m_iDrawCount >= iEnd);
		}

		/// <summary>
		/// Holds the button for a few frames and lets go, so IsNewButtonPress sees one press.
		/// </summary>
		public void Press(Buttons eButton)
		{
			CTestPad.SetButton(eButton, true);
			Frames(4);
			CTestPad.SetButton(eButton, false);
			Frames(4);
		}

		/// <summary>
		/// Throws the exception out of this component's Update, inside the game's own Update, and
		/// waits for the game to take it as a crash.
		/// </summary>
		public void Crash(Exception pException)
		{
			m_pCrashException = pException;
			for (int iWait = 0; iWait < 200 && !(bool)Field(m_pGame, "m_bCrashOccurred"); iWait++)
				Thread.Sleep(50);
		}

		/// <summary>
		/// The crash state is final in the game; the tests that come after it clear it.
		/// </summary>
		public void Recover()
		{
			typeof(DerpOfDuty).GetField("m_bCrashOccurred", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_pGame, false);
		}

		public bool IsRunning
		{
			get { return m_pThread.IsAlive; }
		}

		public bool WaitForExit(double fSeconds)
		{
			return m_pThread.Join(TimeSpan.FromSeconds(fSeconds));
		}
		#endregion

		#region Screens
		public new DerpOfDuty Game
		{
			get { return m_pGame; }
		}

		public CScreenManager ScreenManager
		{
			get { return m_pGame.Components.OfType<CScreenManager>().Single(); }
		}

		public IGameScreen[] Screens
		{
			get { return ScreenManager.GetScreens(); }
		}

		/// <summary>
		/// The topmost screen that is not on its way out.
		/// </summary>
		public IGameScreen Top
		{
			get { return Screens.LastOrDefault(p => !p.IsExiting); }
		}

		/// <summary>
		/// Waits until a screen of the type is on top and done with its transition.
		/// </summary>
		public T WaitFor<T>(double fSeconds = 20) where T : IGameScreen
		{
			Until(() => Top is T && Top.ScreenState == ScreenState.Active, fSeconds);
			return (T)Get(() => Top);
		}

		/// <summary>
		/// Back to the main menu the way the pause menu's Quit goes, or with Start on the start
		/// screen the first time.
		/// </summary>
		public CMainMenuScreen ToMainMenu()
		{
			if (Get(() => Screens.Any(p => p is CMainMenuScreen)))
				Do(() => ScreenManager.ExitToMainMenu());
			else
				Press(Buttons.Start);
			return WaitFor<CMainMenuScreen>();
		}

		/// <summary>
		/// Moves the menu's highlight to the entry with the D-pad and presses A.
		/// </summary>
		public void Choose(IGameScreen pMenu, int iEntry)
		{
			int iSelected;
			while ((iSelected = Get(() => (int)Field(pMenu, "m_iSelectedEntry"))) != iEntry)
				Press(iSelected < iEntry ? Buttons.DPadDown : Buttons.DPadUp);
			Press(Buttons.A);
		}

		/// <summary>
		/// Reads a private field of the game or of a screen, for state the code keeps to itself.
		/// </summary>
		public static object Field(object pObject, string sName)
		{
			for (Type pType = pObject.GetType(); ; pType = pType.BaseType)
			{
				FieldInfo pField = pType.GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (pField != null)
					return pField.GetValue(pObject);
			}
		}
		#endregion

		#region Stick
		/// <summary>
		/// Holds the left stick until the condition, tried once an Update, holds, and centres it
		/// there, so the next Update, in the same Tick or not, reads no further step. One step
		/// pushes and lets go, so no Update runs between them unwatched.
		/// </summary>
		public void Stick(float fX, float fY, Func<bool> pCondition, double fSeconds = 20)
		{
			try
			{
				Until(() => { bool bHolds = pCondition(); CTestPad.SetLeftStick(bHolds ? 0 : fX, bHolds ? 0 : fY); return bHolds; }, fSeconds);
			}
			finally
			{
				CTestPad.SetLeftStick(0, 0);
			}
			Frames(2);
		}

		/// <summary>
		/// Steers the cursor of a stage or mini-game (its m_vecMousePosition) onto the point, one
		/// axis after the other; it stops within half a step (4 px) of it.
		/// </summary>
		public void PointAt(IGameScreen pScreen, Vector2 vecTarget)
		{
			Func<Vector2> pOffset = () => vecTarget - (Vector2)Field(pScreen, "m_vecMousePosition");
			Vector2 vecOffset = Get(pOffset);
			if (Math.Abs(vecOffset.X) > 8)
				Stick(Math.Sign(vecOffset.X), 0, () => pOffset().X * Math.Sign(vecOffset.X) <= 4);
			if (Math.Abs(vecOffset.Y) > 8)
				Stick(0, -Math.Sign(vecOffset.Y), () => pOffset().Y * Math.Sign(vecOffset.Y) <= 4);
		}

		/// <summary>
		/// Holds the button until the condition holds, for effects that last only a few frames
		/// (a short sound), then lets go; the same step presses it and watches.
		/// </summary>
		public void Hold(Buttons eButton, Func<bool> pCondition)
		{
			try
			{
				Until(() => { CTestPad.SetButton(eButton, true); return pCondition(); });
			}
			finally
			{
				CTestPad.SetButton(eButton, false);
			}
			Frames(4);
		}
		#endregion
	}
}
