/// <summary>
/// Loads a bundle of scenes from its file.
/// </summary>
public class BundleSceneReceiverFromFile : BundleReceiverFromFile
{
    protected override AssetBundleTypes BundleType => AssetBundleTypes.Scenes;
}
