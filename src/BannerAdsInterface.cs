/// <summary>
/// Callback that an implementer receives when a banner ad is clicked.
/// </summary>
public interface BannerAdsInterface
{
    void BannerAdsClicked();
}
