/*
 * Calls Resources.Load for the locales settings asset on every read of Get.
 */
using UnityEngine;


public sealed class ResourceLocalesSettingsReceiver : ILocalesSettingsReceiver
{
    public LocalesSettings Get => Resources.Load<LocalesSettings>("Localization/LocalesSettings");
}
