/// <summary>
/// Surface kinds used for sounds; None is zero, the enum's default value.
/// </summary>
public enum MaterialSound
{
    None,
    Flesh,
    Concrete,
    Metal
}
