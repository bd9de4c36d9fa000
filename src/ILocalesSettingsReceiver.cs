/// <summary>
/// Supplies the locale settings that map system languages to locales.
/// </summary>
public interface ILocalesSettingsReceiver
{
    LocalesSettings Get { get; }
}
