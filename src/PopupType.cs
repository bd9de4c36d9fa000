/// <summary>
/// Popup kinds: None at zero, plus two error cases.
/// </summary>
public enum PopupType
{
    None,
    ErrorConnection,
    ErrorAccount
}
