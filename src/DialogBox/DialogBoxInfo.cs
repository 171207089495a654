namespace DialogBox
{
    public partial class DialogBoxController
    {
        /// <summary>
        /// Marks the entries of the dialog queue; each kind of dialog is its own struct.
        /// </summary>
        private interface IDialogBoxInfo
        {
        }
    }
}
