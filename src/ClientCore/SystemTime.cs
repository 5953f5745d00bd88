/*
 * Keeps a game clock that follows the server: once ServerTime is set, each read adds the local
 * milliseconds elapsed since then, and before that the local clock is used. Timestamps are
 * milliseconds since the Unix epoch, and every conversion back to DateTime yields local time, so
 * dates, weekdays and day boundaries follow the device's time zone. Date helpers pack dates as
 * yyyymmdd ints such as 20121201. Run time is tracked two ways: Tick adds frame deltas, while
 * GetMilliSeconds and GetMicroSeconds read the wall clock since construction.
 */
using System;

namespace ClientCore
{
    public class SystemTime : TSingleton<SystemTime>
    {
        public const long           DAYS_PER_WEEK             = 7;
        private DateTime            m_BeginTime;                // 程序启动时刻
        private long                m_ClientTime;               // 设置服务器时间时的客户端时间（客户端本地）
        private long                m_CurrentRunTime;           // 程序运行时长
        private long                m_ServerTime;               // 服务器时间戳（UTC）
        public const long           MAX_DAYS_PER_MONTH        = 31;
        public const long           MICROSECONDS_PER_SECOND   = 1000000;
        public const long           MILLISECONDS_PER_SECOND   = 1000;  // 1000 = 1 * 1000 * 1
        public const long           SECONDS_PER_DAY           = 86400;    // 86400 = 60 * 60 * 24
        public const long           SECONDS_PER_HOUR          = 3600;     // 3600 = 60 * 60 * 1
        public const long           SECONDS_PER_MIN           = 60;       // 60 = 60 * 1 * 1
        public const long           SECONDS_PER_WEEK          = 604800;   // 604800 = 7 * 24 * 60 * 60
        public const long           TICKS_PER_SECOND          = 10000000;  // 10000000 = 1000 * 1000 * 10

        /// <summary>
        /// _ResetTime zeroes m_ClientTime, so it is stamped again afterwards; while m_ServerTime is
        /// 0, ServerTime ignores it anyway.
        /// </summary>
        private SystemTime()
        {
            _ResetTime();

            m_ClientTime = _ConvertDateTimeToUTC(DateTime.Now);
        }

        public static SystemTime instance
        {
            get { return TSingleton<SystemTime>.Singleton; }
        }

        /// <summary>
        /// TimeZone.ToLocalTime treats the unspecified 1970-01-01 as UTC and shifts it to local
        /// wall-clock time, so subtracting it from a local time gives milliseconds since the Unix
        /// epoch, truncated by the long cast.
        /// </summary>
        private long _ConvertDateTimeToUTC(System.DateTime time)
        {
            DateTime timeBegin = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            return (long) (time - timeBegin).TotalMilliseconds;
        }

        /// <summary>
        /// Inverse of _ConvertDateTimeToUTC: adds the milliseconds to the epoch in local time, so
        /// the result is a local DateTime.
        /// </summary>
        private DateTime _ConvertUTCDatetime(long utc)
        {
            var localDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            return localDate.AddMilliseconds(utc);
        }

        public DateTime GetNowTime()
        {
            return _ConvertUTCDatetime(ServerTime);
        }

        private void _ResetClientTime()
        {
            m_ClientTime = _ConvertDateTimeToUTC(DateTime.Now);
        }

        private void _ResetTime()
        {
            m_ServerTime        = 0;
            m_ClientTime        = 0;
            m_BeginTime         = DateTime.Now;
            m_CurrentRunTime    = 0;
        }

        /// <summary>
        /// Reads the yyyymmdd value m_GameBeginTime from row 1 of GameCofnigTable; for 20230415,
        /// BeginYear gives 2023, BeginMonth (20230400 - 20230000) / 100 = 4, and BeginDay 20230415
        /// - 20230000 - 400 = 15.
        /// </summary>
        public int BeginDay()
        {
            return TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_GameBeginTime - BeginYear() * 10000 - BeginMonth() * 100;
        }

        public int BeginMonth()
        {
            return (TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_GameBeginTime / 100 * 100 - BeginYear() * 10000) / 100;
        }

        public int BeginYear()
        {
            return TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_GameBeginTime / 10000;
        }

        /// <summary>
        /// Divides the millisecond gap to the current server time by 86,400,000, so 1.5 days gives
        /// 1, and a utc in the future gives a negative count truncated toward zero.
        /// </summary>
        public int BetweenDaysWithCurrent(long utc)
        {
            long delta = ServerTime - utc;
            int day = (int)(delta / (SECONDS_PER_DAY * MILLISECONDS_PER_SECOND));

            return day;
        }

        /// <summary>
        /// Splits yyyymmdd into year, month and day and returns local midnight of that date as
        /// seconds; an impossible date such as 20120230 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int ConvertDateIntToUtc(int dateInt)
        {
            DateTime time = new DateTime(dateInt / 10000, (dateInt % 10000) / 100, dateInt % 100);

            return (int)(_ConvertDateTimeToUTC(time) / SystemTime.MILLISECONDS_PER_SECOND);
        }

        public int DaysInMonth(long utc)
        {
            DateTime time = _ConvertUTCDatetime(utc);

            return DateTime.DaysInMonth(time.Year, time.Month);
        }

        public int CurrentDataInt
        {
            get
            {
                return TSingleton<SystemTime>.Singleton.GetCurrentDateInt();
            }
        }

        /// <summary>
        /// Subtracts Year and Month from one reading of GetCurrentDateInt, each of which reads the
        /// clock again; for 20121201 it is 20121201 - 20120000 - 1200 = 1.
        /// </summary>
        public int Day
        {
            get
            {
                return TSingleton<SystemTime>.Singleton.GetCurrentDateInt() - (TSingleton<SystemTime>.Singleton.Year * 10000) - (TSingleton<SystemTime>.Singleton.Month * 100);
            }
        }

        /// <summary>
        /// For 20121201: (20121201 - 20120000) / 100 = 12, the integer division dropping the day.
        /// </summary>
        public int Month
        {
            get
            {
                return (TSingleton<SystemTime>.Singleton.GetCurrentDateInt() - (TSingleton<SystemTime>.Singleton.Year * 10000)) / 100;
            }
        }

        /// <summary>
        /// Setting stores the value and stamps m_ClientTime with the local clock; reading adds the
        /// local time elapsed since then. Set to 1,000,000 at local 900,000, a read at local
        /// 905,000 returns 1,005,000.
        /// </summary>
        public long ServerTime
        { // 获取服务器时间戳（UTC）
            get
            {
                // 当没设置服务器时间时，则取本地时间
                if (m_ServerTime <= 0) return _ConvertDateTimeToUTC(DateTime.Now);
                return (m_ServerTime + _ConvertDateTimeToUTC(DateTime.Now) - m_ClientTime);
            }

            set
            { // 根据UTC时间，设置服务器时间
                m_ServerTime = value;
                _ResetClientTime();
            }
        }

        public int ServerTimeSecond
        {
            // The division drops the millisecond part.
            get { return (int)(ServerTime / MILLISECONDS_PER_SECOND); }
        }

        public int Year
        {
            get
            {
                return TSingleton<SystemTime>.Singleton.GetCurrentDateInt() / 10000;
            }
        }

        public int GetCurrentDateInt()
        { // 获取当前时间（整形，如：20121201）
            return GetDateInt(ServerTime);
        }

        /// <summary>
        /// Grows only through Tick, so it stays 0 if Tick is never called.
        /// </summary>
        public long GetCurrentRunTime()
        { // 获取程序运行时长（毫秒）
            return m_CurrentRunTime;
        }

        public int GetCurrentRunTimeSeconds()
        { // 获取程序运行时长（秒）
            return (int)(m_CurrentRunTime / MILLISECONDS_PER_SECOND);
        }

        /// <summary>
        /// The parts come from the local-time view of the server-corrected clock.
        /// </summary>
        public void GetCurTimeInt(out int hour, out int minute, out int second)
        {
            DateTime serverTime = _ConvertUTCDatetime(ServerTime);

            hour = serverTime.Hour;
            minute = serverTime.Minute;
            second = serverTime.Second;
        }

        public string GetDateByFormat(long utc, string format)
        { // 获取时间（指定格式，如：yyyy-MM-dd HH:mm:ss）
            DateTime serverTime = _ConvertUTCDatetime(utc);

            return serverTime.ToString(format);
        }

        /// <summary>
        /// The local calendar date is packed as year * 10000 + month * 100 + day, so 2012-12-01
        /// becomes 20121201.
        /// </summary>
        public int GetDateInt(long utc)
        { // 将UTC转为整形，如：20121201
            DateTime serverTime = _ConvertUTCDatetime(utc);

            return serverTime.Year * 10000 + serverTime.Month * 100 + serverTime.Day;
        }

        /// <summary>
        /// Takes a yyyymmdd int, not a timestamp, and returns 1 for Monday through 7 for Sunday,
        /// matching GetDayOfWeek(long).
        /// </summary>
        public int GetDayOfWeek(int time)
        { // 根据日期整形（如：20121201）计算星期几
            int y = time / 10000;
            int m = (time % 10000) / 100;
            int d = time % 100;
            if (m < 3) { m += 12; y--; }    // January and February count as months 13 and 14 of the year before

            // For 20121201: 1 + 24 + 39 / 5 (7) + 2012 + 503 - 20 + 5 = 2532, and 2532 % 7 = 5, so
            // the result is 6, Saturday.
            return (d + 2 * m + 3 * (m + 1) / 5 + y + y / 4 - y / 100 + y / 400) % 7 + 1;
        }

        /// <summary>
        /// DayOfWeek numbers Sunday as 0, so Sunday is remapped to 7, while Monday to Saturday keep
        /// 1 to 6.
        /// </summary>
        public int GetDayOfWeek(long utc)
        { // 获取星期几
            DateTime serverTime = _ConvertUTCDatetime(utc);

            if (serverTime.DayOfWeek == DayOfWeek.Sunday) return 7;

            return (int)serverTime.DayOfWeek;
        }

        /// <summary>
        /// Only the local calendar dates are compared, so 23:59 and 00:01 the next day count as 1,
        /// in either argument order.
        /// </summary>
        public int GetDaysBetween1And2(long firstT, long secondT)
        {
            DateTime firstTime = TSingleton<SystemTime>.Singleton._ConvertUTCDatetime(firstT);
            DateTime secondTime = TSingleton<SystemTime>.Singleton._ConvertUTCDatetime(secondT);

            return Math.Abs((firstTime.Date - secondTime.Date).Days);
        }

        public int GetDaysBetweenCurrent(long utc)
        {
            return GetDaysBetween1And2(ServerTime, utc);
        }

        /// <summary>
        /// Measured from m_BeginTime with the wall clock, apart from Tick, so a change to the
        /// device clock shifts it; the product fits in a long only while elapsed ticks stay below
        /// about 9.2e12, roughly 10.7 days.
        /// </summary>
        public long GetMicroSeconds()
        { // 返回自程序启动后的微秒数
            long delta = DateTime.Now.Ticks - m_BeginTime.Ticks;

            return MICROSECONDS_PER_SECOND * delta / TICKS_PER_SECOND;	// 微秒
        }

        /// <summary>
        /// Multiplying by 1000 before dividing by 10,000,000 keeps whole milliseconds rather than
        /// truncating to seconds first.
        /// </summary>
        public long GetMilliSeconds()
        { // 返回自程序启动后的毫秒数
            long delta = DateTime.Now.Ticks - m_BeginTime.Ticks;

            return MILLISECONDS_PER_SECOND * delta / TICKS_PER_SECOND;  // 毫秒
        }

        /// <summary>
        /// Hours are not wrapped at 24, so 90061 seconds gives "25:01:01"; D2 pads each part to at
        /// least two digits.
        /// </summary>
        public static string GetTimeFormat(long time)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", time / SystemTime.SECONDS_PER_HOUR, time % SystemTime.SECONDS_PER_HOUR / SystemTime.SECONDS_PER_MIN, (time % SystemTime.SECONDS_PER_HOUR) % SystemTime.SECONDS_PER_MIN);
        }

        /// <summary>
        /// Minutes are not wrapped, so 125 gives "02:05" and 3725 gives "62:05".
        /// </summary>
        public static string GetTimeMinFormat(long time)
        {
            return string.Format("{0:D2}:{1:D2}", time / SystemTime.SECONDS_PER_MIN, time % SystemTime.SECONDS_PER_MIN);
        }

        /// <summary>
        /// Counts Monday-started weeks, a partial first week being week 1. If the 1st is a
        /// Wednesday (3), dayOfLastMonth = 5; for the 13th, daysAfter = 8, giving 8 / 7 = 1, plus
        /// addMore 1, plus first 1, week 3.
        /// </summary>
        public int GetWeekOfMonth(long utc)
        { // 获取月份的第几周（utc的周一为第1周，星期天记入上周位7）
            int day = GetDateInt(utc) % 100;

            // 1. 计算utc当月月初时间戳
            long utcBegin = (day - 1) * SystemTime.SECONDS_PER_DAY * SystemTime.MILLISECONDS_PER_SECOND;

            // 2. 月初星期几
            int dayOfWeek = GetDayOfWeek(utc - utcBegin);

            // 3. 计算月初有几天是上个月
            int dayOfLastMonth = 0;

            // When the 1st is a Monday, no partial week precedes the full ones.
            if (dayOfWeek != 1)
            {
                dayOfLastMonth = 7 - dayOfWeek + 1;
            }

            // 4. 计算后续有几个天
            int daysAfter = day - dayOfLastMonth;

            // The day lies inside the opening partial week.
            if (daysAfter <= 0)
            {
                return 1;
            }

            int addMore = (daysAfter % 7 == 0) ? 0 : 1;
            int first = (0 >= dayOfLastMonth) ? 0 : 1;

            return (daysAfter / 7 + addMore + first);
        }

        /// <summary>
        /// Subtracts the local hour, minute and second, leaving local midnight of that date plus
        /// any leftover milliseconds: 14:30:15.250 becomes 00:00:00.250.
        /// </summary>
        public long GetZeroTime(long utc)
        { // 取第0时区时间
            DateTime time = _ConvertUTCDatetime(utc);

            utc -= time.Hour * SECONDS_PER_HOUR * MILLISECONDS_PER_SECOND;
            utc -= time.Minute * SECONDS_PER_MIN * MILLISECONDS_PER_SECOND;
            utc -= time.Second * MILLISECONDS_PER_SECOND;

            return utc;
        }

        /// <summary>
        /// These arguments are seconds; multiplying by the long constant widens them to long
        /// milliseconds.
        /// </summary>
        public bool IsTheSameDay(int first, int second)
        {
            return GetDateInt(first * MILLISECONDS_PER_SECOND) == GetDateInt(second * MILLISECONDS_PER_SECOND);
        }

        public bool IsTheSameDay(long first, long second)
        {
            return GetDateInt(first) == GetDateInt(second);
        }

        /// <summary>
        /// Shifting both times moves the day boundary: with delta of -5 hours in milliseconds,
        /// 04:00 counts as the previous day.
        /// </summary>
        public bool IsTheSameDay(long first, long second, long delta)
        {
            return GetDateInt(first + delta) == GetDateInt(second + delta);
        }

        /// <summary>
        /// After ordering, both values go to the yyyymmdd overload of GetDayOfWeek, and their raw
        /// difference is compared with DAYS_PER_WEEK.
        /// </summary>
        public bool IsTheSameWeek(int first, int second)
        { // 判断两个都在同一周内（utc严格排序）
            if (first > second)
            {
                int tmp = first;
                first = second;

                second = tmp;
            }

            return (GetDayOfWeek(second) >= GetDayOfWeek(first) && second - first < DAYS_PER_WEEK);
        }

        /// <summary>
        /// After ordering, the pair is one Monday-to-Sunday week when the later weekday is not
        /// before the earlier one and the gap is under seven days: Monday 10:00 and the next Sunday
        /// 20:00 pass, Sunday and the next Monday fail as 1 &lt; 7.
        /// </summary>
        public bool IsTheSameWeek(long first, long second)
        { // 判断两个都在同一周内（utc严格排序）
            if (first > second)
            {
                long tmp = first;
                first = second;

                second = tmp;
            }

            return (GetDayOfWeek(second) >= GetDayOfWeek(first) && second - first < DAYS_PER_WEEK * MILLISECONDS_PER_SECOND * SECONDS_PER_DAY);
        }

        public void Tick(long deltaTimeInMillisecond)
        { // 需要每帧调用一次，传入帧间隔（毫秒）
            m_CurrentRunTime += deltaTimeInMillisecond;
        }
    }
}
