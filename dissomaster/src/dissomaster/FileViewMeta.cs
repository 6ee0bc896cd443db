/*
 * Pairs a tab page with the controller behind it, so code handed one object reaches the tab, the
 * controller and the case model. Both are set once, in the constructor.
 */
using System.Windows.Forms;
using west.support;
using west.forms;

namespace dissomaster
{
    class FileViewMeta
    {
        DmControllerBase mController;
        TabPage mTabPage;

        public FileViewMeta(TabPage tabPage, DmControllerBase controller)
        {
            mController = controller;
            mTabPage = tabPage;
        }

        internal CaseModel Model
        {
            get
            {
                // Read through the controller on each call, so it returns whatever model the
                // controller holds now.
                return this.mController.Model;
            }
        }

        internal TabPage TabPage
        {
            get
            {
                return this.mTabPage;
            }
        }

        internal DmControllerBase Controller
        {
            get
            {
                return this.mController;
            }
        }
    }
}
