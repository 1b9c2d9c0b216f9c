/*
 * Fetches the employee's clock status and last punch from the API's Status endpoint, sending the
 * device's current local UTC offset as a query parameter.
 */
using Melvetec.RealTime.MobilePunch.Communications;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Melvetec.RealTime.MobilePunch.Home
{
	public class EmployeeStatus
	{
		public string ClockStatus { get; set; }
		public PunchStatus LastPunch { get; set; }
	}

	public sealed class EmployeeStatusService
	{
		readonly ApiConnection apiConnection;

		public EmployeeStatusService(ApiConnection apiConnection)
		{
			this.apiConnection = apiConnection;
		}

		public async Task<EmployeeStatus> GetStatus()
		{
			// The offset is taken for the current moment, so it reflects daylight saving;
			// TimeSpan's default formatting yields e.g. "-05:00:00" for UTC-5.
			TimeSpan timeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            var relativeUri = $"Status?timeZoneOffset={timeZoneOffset}";
            var result = await apiConnection.Get<EmployeeStatus>(relativeUri);
			return result.Result;
		}
	}
}
