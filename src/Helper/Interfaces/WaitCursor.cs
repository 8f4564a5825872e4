using System;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Helper.Interfaces
{
    /// <summary>
    /// Shows the wait cursor on the form, and disables the form unless disableForm is false,
    /// until it is disposed.
    /// </summary>
    class WaitCursor : IDisposable
    {
        private readonly Form _form;
        private readonly bool _disableForm;

        public WaitCursor(Form form, bool disableForm = true)
        {
            _form = form;
            _disableForm = disableForm;
            _form.UseWaitCursor = true;
            if (_disableForm)
                _form.Enabled = false;
        }

        public void Dispose()
        {
            _form.UseWaitCursor = false;
            if (_disableForm)
                _form.Enabled = true;
        }
    }
}
