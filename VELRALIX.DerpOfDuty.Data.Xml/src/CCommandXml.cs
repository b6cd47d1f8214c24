/*
 * One command, made of an ActionType value and two string parameters; its Initialize has an empty
 * body.
 */
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CCommandXml
    {
        #region Fields (3)

        public ActionType m_enumAction;        
        public string m_sParam1;
        public string m_sParam2;

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
