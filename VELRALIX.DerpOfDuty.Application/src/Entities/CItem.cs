/*
 * Pairs an actor with a flag marking whether it is selected for combining; both start null or
 * false until set through the properties.
 */
namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CItem
    {
        CActor m_pCActor = null;
      
        bool m_bIsCombineSelected = false;
       
        public CItem()
        {
        }

        public CActor Actor
        {
            set { m_pCActor = value; }
            get { return m_pCActor; }
        }
        public bool IsCombineSelected
        {
            set { m_bIsCombineSelected = value; }
            get { return m_bIsCombineSelected; }
        }
    }
}
