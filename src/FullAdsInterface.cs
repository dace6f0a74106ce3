/// <summary>
/// Callbacks an implementer receives when a full-screen ad is received, fails with an error code,
/// is skipped or is clicked.
/// </summary>
public interface FullAdsInterface
{
    void FullAdsReceived();
    void FullAdsErrorReceived(int error);
    void FullAdsSkipped();
    void FullAdsClicked();
}
