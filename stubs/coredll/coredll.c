/* Stand-in for coredll.dll, the Windows CE system library of the MV2 control unit.
 * NTPClient calls its SetSystemTime; this one prints the date and time it is handed
 * and answers success. It changes no clock. */
#include <stdio.h>

typedef struct {
	unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int SetSystemTime( const SYSTEMTIME *st )
{
	printf( "SetSystemTime: %04u-%02u-%02u %02u:%02u:%02u\n", st->wYear, st->wMonth, st->wDay, st->wHour, st->wMinute, st->wSecond );
	fflush( stdout );
	return 1;
}
