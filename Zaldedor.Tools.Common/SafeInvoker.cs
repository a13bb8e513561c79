/*
 * Runs a delegate on the thread that owns a control. It marshals through Control.Invoke when
 * called from another thread, and runs the delegate directly otherwise or when control is null. A
 * null delegate is ignored.
 */
using System.Windows.Forms;

namespace Zaldedor.Tools.Common
{
    public static class SafeInvoker
    {
        public static void Invoke(Control control, MethodInvoker invoker)
        {
            if (invoker == null)
            {
                return;
            }

            if (control != null)
            {
                if (control.InvokeRequired == true)
                {
                    control.Invoke(invoker);
                }
                else
                    invoker();
            }
            else
                invoker();
        }
    }
}
