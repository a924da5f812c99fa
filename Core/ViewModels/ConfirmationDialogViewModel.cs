namespace BELTATRO.Core.ViewModels
{
    /// <summary>Shows the "Message" parameter with Yes and No (ButtonResult.Yes / ButtonResult.No).</summary>
    public class ConfirmationDialogViewModel : InformationDialogViewModel
    {
        public ConfirmationDialogViewModel()
        {
            Title = "Confirmation";
        }
    }
}
