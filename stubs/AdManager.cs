// Stand-in for the ad service: no ads are shown here. The host sets currentRewardType when a
// rewarded ad has been watched, then calls ShopController.Reward as the ad's callback would.
public class AdManager
{
	public static readonly AdManager Instance = new AdManager();

	public int currentRewardType;
}
