/// <summary>What a bundle receiver handed on: a resolved bundle file, a bundle of assets or of scenes.</summary>
public enum AssetBundleTypes
{
    Folder,
    Assets,
    Scenes
}
