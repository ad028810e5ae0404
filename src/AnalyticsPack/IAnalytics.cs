/*
 * Contract for an analytics backend: initialise, check state, send events, return info.
 */
using AnalyticsData;

namespace AnalyticsPack
{
	public interface IAnalytics
	{
		bool IsInited();

		void Init();

		void InvokeEvent(string name, string key, string val);

		void InvokeEvents(Ev e);

		AnalyticsInfo GetInfo();
	}
}
