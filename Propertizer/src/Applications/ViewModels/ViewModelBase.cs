/*
 * Common base for view models: it raises PropertyChanged, and every property change except
 * SelectedItem flags ShellViewModel as having unsaved changes. A static CommandExecuting hook lets
 * any view model announce a command to one shared listener. Dispose forwards to the overridable
 * OnDispose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace Propertizer.Applications.ViewModels
{
    [Serializable]
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region Static Members

        /// <summary>
        /// Static, so one subscription receives commands from every view model.
        /// </summary>
        public static CommandExecutingHandler CommandExecuting;

        #endregion

        #region Constructor...

        protected ViewModelBase() { }

        #endregion

        #region Methods...

        #region VerifyPropertyName
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method, including the one in
        /// OnPropertyChanged, are dropped from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
            }
        }
        #endregion

        #region OnPropertyChanged
        internal virtual void OnPropertyChanged(string propertyName)
        {
            VerifyPropertyName(propertyName);

            // Copied to a local so a subscriber removed after the null check cannot leave a null
            // delegate to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (null != handler)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }

            // For example, a change to "Value" marks the document dirty, while "SelectedItem" (a
            // selection change) and a null name leave the flag as it is.
            if (propertyName != null && propertyName != "SelectedItem")
            {
                ShellViewModel.ChangesMadeSinceLastSave = true;
            }
        }
        #endregion

        #region OnCommandExecuting
        protected virtual void OnCommandExecuting(object sender, string commandName)
        {
            if (CommandExecuting != null)
                CommandExecuting(sender, commandName);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Subclasses release resources by overriding OnDispose rather than Dispose.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }
        #endregion

        #region OnDispose
        protected virtual void OnDispose()
        {
        }
        #endregion

        #endregion

        #region Properties...

        #region ThrowOnInvalidPropertyName
        /// <summary>
        /// The setter is private, so a subclass can change the result only by overriding the
        /// getter.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
        #endregion

        #region DisplayName
        public virtual string DisplayName { get; protected set; }
        #endregion

        #endregion

        #region INotifyPropertyChanged Members...

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
