/// <summary>
/// Bundle receiver that accepts only streamed scene bundles and reports them as Scenes.
/// </summary>
public class BundleSceneReceiverFromFile : BundleReceiverFromFile
{
    protected override AssetBundleTypes BundleType => AssetBundleTypes.Scenes;
}
