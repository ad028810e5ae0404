namespace AnalyticsData
{
	/// <summary>
	/// An analytics event; IAnalytics has no backend in this program.
	/// </summary>
	public class Ev
	{
	}

	/// <summary>
	/// What an analytics backend reports about itself.
	/// </summary>
	public class AnalyticsInfo
	{
	}
}
