/// <summary>
/// Source of the settings that map languages to locales.
/// </summary>
public interface ILocalesSettingsReceiver
{
    LocalesSettings Get { get; }
}
