namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// What MessageDialog.Show returns: the command the user chose, or None when the window was
    /// closed another way.
    /// </summary>
    public enum MessageDialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// Button layout of a MessageDialog; each value except None names the DataTemplate that
    /// MessageBoxTemplateSelector picks.
    /// </summary>
    public enum MessageDialogType
    {
        None,
        QuestionWithOKTemplate,
        QuestionWithOKCancelTemplate,
        InformationWithOKTemplate,
        QuestionWithYesNoTemplate
    }
}
