/* Stand-in for the one Windows kernel32 call that 044 (the time-zone helper) makes,
   GetTimeZoneInformation, answered from the C library's time-zone data (TZ, /etc/localtime).
   Built as libKernel32.so: Mono finds it for [DllImport("Kernel32.dll")]. */
#include <stdint.h>
#include <string.h>
#include <time.h>

typedef struct {
  int16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

typedef struct {
  int32_t Bias;
  uint16_t StandardName[32];
  SYSTEMTIME StandardDate;
  int32_t StandardBias;
  uint16_t DaylightName[32];
  SYSTEMTIME DaylightDate;
  int32_t DaylightBias;
} TIME_ZONE_INFORMATION;

enum { TIME_ZONE_ID_UNKNOWN = 0, TIME_ZONE_ID_STANDARD = 1, TIME_ZONE_ID_DAYLIGHT = 2 };

static void copy_name(uint16_t *to, const char *from)
{
  int i = 0;
  for (; from && from[i] && i < 31; i++) to[i] = (unsigned char)from[i];
  to[i] = 0;
}

/* The local time at which the UTC offset changes, searched hour by hour within the year,
   written as Windows writes a yearly rule: month, weekday, its week in the month (5 = last), hour. */
static int find_change(int year, long from_off, long to_off, SYSTEMTIME *st)
{
  struct tm start = {0};
  start.tm_year = year - 1900; start.tm_mday = 1; start.tm_isdst = -1;
  time_t t = timegm(&start);
  struct tm lt;
  localtime_r(&t, &lt);
  long prev = lt.tm_gmtoff;
  for (int h = 1; h < 24 * 366; h++) {
    time_t u = t + (time_t)h * 3600;
    localtime_r(&u, &lt);
    if (lt.tm_gmtoff != prev && prev == from_off && lt.tm_gmtoff == to_off) {
      time_t before = u - 3600 + prev;       /* the local clock just before the change */
      struct tm b;
      gmtime_r(&before, &b);
      memset(st, 0, sizeof *st);
      st->wMonth = (int16_t)(b.tm_mon + 1);
      st->wDayOfWeek = (int16_t)b.tm_wday;
      static const int days[] = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
      int in_month = days[b.tm_mon] + (b.tm_mon == 1 && year % 4 == 0 && (year % 100 != 0 || year % 400 == 0));
      st->wDay = (int16_t)(b.tm_mday + 7 > in_month ? 5 : (b.tm_mday - 1) / 7 + 1);
      st->wHour = (int16_t)(b.tm_hour + 1);
      return 1;
    }
    prev = lt.tm_gmtoff;
  }
  return 0;
}

uint32_t GetTimeZoneInformation(TIME_ZONE_INFORMATION *tzi)
{
  time_t now = time(NULL);
  struct tm lt, jan = {0}, jul = {0};
  localtime_r(&now, &lt);
  int year = lt.tm_year + 1900;
  tzset();

  jan.tm_year = lt.tm_year; jan.tm_mday = 1;
  jul.tm_year = lt.tm_year; jul.tm_mon = 6; jul.tm_mday = 1;
  time_t tjan = timegm(&jan), tjul = timegm(&jul);
  struct tm ljan, ljul;
  localtime_r(&tjan, &ljan);
  localtime_r(&tjul, &ljul);
  long std_off = ljan.tm_isdst ? ljul.tm_gmtoff : ljan.tm_gmtoff;
  long dst_off = ljan.tm_isdst ? ljan.tm_gmtoff : ljul.tm_gmtoff;

  memset(tzi, 0, sizeof *tzi);
  tzi->Bias = (int32_t)(-std_off / 60);
  copy_name(tzi->StandardName, tzname[0]);
  copy_name(tzi->DaylightName, tzname[1]);
  if (dst_off == std_off)
    return TIME_ZONE_ID_UNKNOWN;

  tzi->DaylightBias = (int32_t)(-(dst_off - std_off) / 60);
  find_change(year, std_off, dst_off, &tzi->DaylightDate);
  find_change(year, dst_off, std_off, &tzi->StandardDate);
  return lt.tm_isdst ? TIME_ZONE_ID_DAYLIGHT : TIME_ZONE_ID_STANDARD;
}
