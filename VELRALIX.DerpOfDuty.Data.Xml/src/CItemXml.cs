/*
 * An item, which stores only an actor's OID.
 */
namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CItemXml
    {
        #region Fields (1)

        public int m_iActorOID;

        #endregion Fields
    }
}
