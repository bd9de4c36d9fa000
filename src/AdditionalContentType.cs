/// <summary>Seasonal content; AdditionalContentManager.HasAccess tells whether it is open today.</summary>
public enum AdditionalContentType
{
    Halloween,
    Christmas
}
