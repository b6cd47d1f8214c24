/*
 * Pairs two OIDs, m_iOID1 and m_iOID2, and is stored in a map's connection list.
 */
namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CConnectionXml
    {
        #region Fields (2)
        
        public int m_iOID1;
        public int m_iOID2;

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
            
        }
        #endregion Methods
    }
}
