// Plain stand-in for the analytics service's client: Track hands the queued measurements to
// Logger instead of sending them anywhere.
using System.Collections.Generic;
using Common.Core.Logging;
using GoogleAnalytics.MeasurementProtocol.Measurements;

namespace GoogleAnalytics.MeasurementProtocol.Measurements
{
    public interface IMeasurement
    {
    }

    public class GeneralMeasurements
    {
        private readonly string trackingId;

        public GeneralMeasurements(string trackingId, string version, string registryPath)
        {
            this.trackingId = trackingId;
        }

        public string TrackingId
        {
            get { return trackingId; }
        }
    }
}

namespace GoogleAnalytics.MeasurementProtocol
{
    public class Tracker
    {
        private readonly GeneralMeasurements general;
        private readonly List<IMeasurement> queue = new List<IMeasurement>();

        public Tracker(GeneralMeasurements general)
        {
            this.general = general;
        }

        public bool AddMeasurement(IMeasurement measurement)
        {
            queue.Add(measurement);
            return true;
        }

        public bool Track()
        {
            foreach (var measurement in queue)
            {
                Logger.Log(general.TrackingId + ": " + measurement);
            }
            var sent = queue.Count > 0;
            queue.Clear();
            return sent;
        }
    }
}
