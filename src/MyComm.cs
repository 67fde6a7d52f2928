/*
 * Derives a communication class whose settings override simply returns the base class's settings
 * unchanged.
 */
using System.Windows.Forms;

namespace WindowsApplication2
{
    public class MyComm : JH.CommBase.CommBase
    {
        protected override JH.CommBase.CommBase.CommBaseSettings CommSettings()
        {
            return base.CommSettings();
        }
    }
}
