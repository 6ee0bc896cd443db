/*
 * Exposes to COM a notify method that ignores its message.
 */
using System;
using System.Runtime.InteropServices;

namespace dissomaster.Controllers {
    [ComVisible (true)]
    public class CashFlowController {
        public void notify (String msg) {
        }
    }
}
