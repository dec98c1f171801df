namespace PriveRia.Interop;

public partial class ChangeAtPointModalContentViewModel
{
    /// <summary>
    /// Getting and setting TypedContent both use m_TypedContent, which is disposed with the modal.
    /// </summary>
    public override ChangeAtPointModalViewModel TypedContent { get => m_TypedContent; set => m_TypedContent = value; }
}
