using System.Windows;
using System.Windows.Threading;
using Designer.Common;
using Zaldedor.Tools.LBC.Common;
using ServiceStack.Text;

namespace Designer.ViewModel
{
    #region ToneDialogViewModel

    /// <summary>
    /// Represents a viewmodel for the tone selection dialog
    /// </summary>
    /// <seealso cref="DialogBaseViewModel" />
    public class ToneDialogViewModel : DialogBaseViewModel
    {
        #region Fields

        #region FontSize

        /// <summary>
        /// The method's fontsize
        /// </summary>
        double _fontSize;

        #endregion

        #region DefaultTone

        /// <summary>
        /// The tone number's default value
        /// </summary>
        int _defaultTone;

        #endregion

        #region Tone

        /// <summary>
        /// The tone number
        /// </summary>
        int _tone;

        #endregion

        #endregion

        #region Properties

        #region Tone

        /// <summary>
        /// Gets or sets the tone number
        /// </summary>
        /// <value>The tone number.</value>
        public int Tone
        {
            get
            {
                return _tone;
            }
            set
            {
                // Returning on an equal value raises no event, so bindings are not refreshed and
                // no change is signalled for a repeated assignment.
                if (_tone == value)
                    return;

                _tone = value;

                // Notify of tone change
                RaisePropertyChangedEvent("Tone");
            }
        }

        #endregion

        #region DefaultTone

        /// <summary>
        /// Gets or sets the tone number's default value
        /// </summary>
        /// <value>The tone number's default value.</value>
        public int DefaultTone
        {
            get
            {
                return _defaultTone;
            }
            set
            {
                // DefaultTone is stored apart from Tone and nothing here copies one into the
                // other, so setting one never changes the other.
                if (_defaultTone == value)
                    return;

                _defaultTone = value;

                // Notify of default tone change
                RaisePropertyChangedEvent("DefaultTone");
            }
        }

        #endregion

        #region FontSize

        /// <summary>
        /// Gets or sets the method's fontsize
        /// </summary>
        /// <value>The method's fontsize.</value>
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                // Exact double comparison: any value differing even slightly counts as a change
                // and raises a notification.
                if (_fontSize == value)
                    return;

                // The field is assigned before the event is raised, so a listener reading FontSize
                // during the notification already sees the new value.
                _fontSize = value;

                // Notify of font size change
                RaisePropertyChangedEvent("FontSize");
            }
        }

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ToneDialogViewModel class
        /// </summary>
        public ToneDialogViewModel()
        {
        }

        #endregion
    }

    #endregion
}
