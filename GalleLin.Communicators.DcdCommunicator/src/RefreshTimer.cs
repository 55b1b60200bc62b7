/*
 * Fires RefreshAction once, when the time in TimeZoneInfo reaches refreshTime, through a one-shot
 * timer that re-arms itself until the target is due. On takes the target from GetNextRefresh,
 * Refresh sets it to now, and Off clears it to MaxValue. Each firing switches off before it calls
 * RefreshAction with the reached target, so a new schedule needs another call to On or Refresh.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator
{
    class RefreshTimer
    {
        public enum RefreshMode
        {
            Off,
            On,
            Refresh
        }

        public Action<DateTime> RefreshAction;
        public Func<DateTime, Task<DateTime>> GetNextRefresh;
        public TimeZoneInfo TimeZoneInfo = TimeZoneInfo.Local;

        protected Timer refreshTimer;
        protected DateTime refreshTime = DateTime.MaxValue;
        protected DateTime prevRefreshTime = DateTime.MinValue;

        public RefreshTimer()
        {
            refreshTimer = new Timer(OnRefreshTimer, null, Timeout.Infinite, Timeout.Infinite);
        }        

        public async Task On(DateTime beginDownloadTime)
        {
            refreshTime = await GetNextRefresh(beginDownloadTime);
            setTimer();
        }

        /// <summary>
        /// Local time outside the window from the last refresh to the target, such as after the
        /// clock was moved past the target, fires the timer immediately. Otherwise the delay is
        /// recomputed from the new time.
        /// </summary>
        public void SinhronizeClock()
        {
            var currTime = DateTime.Now;
            if (prevRefreshTime <= currTime && currTime < refreshTime)
                setTimer();
            else
                refreshTimer.Change(0, Timeout.Infinite);
        }
        public void Off()
        {
            refreshTime = DateTime.MaxValue;
            refreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Refresh(int refreshDelay = 0)
        {
            refreshTime = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo);
            refreshTimer.Change(refreshDelay, Timeout.Infinite);
        }        

        /// <summary>
        /// A tick that arrives early, which happens whenever the delay was capped, only re-arms
        /// toward the same target.
        /// </summary>
        protected void OnRefreshTimer(object state)
        {            
            if (TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo) >= refreshTime)
            {
                prevRefreshTime = refreshTime;
                Off();
                RefreshAction(prevRefreshTime);
            }
            else
                setTimer();
        }

        protected void setTimer()
        {            
            var source = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo);
            var target = refreshTime;
            // The extra 500 ms makes the tick land after the target. Delays are capped at one day,
            // so a target 30 hours ahead fires after 24 hours and OnRefreshTimer then re-arms for
            // the remaining six. A target already passed retries after two minutes.
            double delayTime = (target - source).TotalMilliseconds + 500;
            double maxTime = new TimeSpan(1, 0, 0, 0).TotalMilliseconds;
            if (delayTime > maxTime) delayTime = maxTime;
            if (delayTime < 0) delayTime = 120000;
            refreshTimer.Change((long)delayTime, Timeout.Infinite);
        }
    }
}
