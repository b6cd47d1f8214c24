/*
 * Root of a level's data: images, maps, script commands, conversations and items. Initialize goes
 * through each map in the map list and calls Initialize on every location in that map; it does not
 * visit the other lists or call Initialize on the maps themselves.
 */
using System.Collections.Generic;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CLevelXml
    {
        #region Fields (5)



        public List<CImageXml> m_pCImageXmlList = new List<CImageXml>();
        public List<CMapXml> m_pCMapXmlList = new List<CMapXml>();
        public List<CCommandXml> m_pCScriptCommandXmlList = new List<CCommandXml>();
        public List<CConversationXml> m_pCConversationXmlList = new List<CConversationXml>();
        public List<CItemXml> m_pCItemXmlList = new List<CItemXml>();
         

        #endregion Fields

        #region Methods (2)

        // Public Methods (2) 

        public void Initialize()
        {
            // Maps are visited in list order and then their locations; empty lists skip the work,
            // and a null list would throw.
            foreach (CMapXml pCMapXml in m_pCMapXmlList)
            {
                foreach (CLocationXml pCLocationXml in pCMapXml.m_pCLocationXmlList)
                {
                    pCLocationXml.Initialize();
                }
            }
        }

        public void Dispose()
        {
            
        }

        #endregion Methods
    }
}
