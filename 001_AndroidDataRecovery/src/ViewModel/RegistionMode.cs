namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Stages of the registration form; RegistionTemplateSelector picks the form's content by it.
    /// </summary>
    public enum RegistionMode
    {
        Normal,
        Registering,
        Successful,
        Error
    }
}
