/* Stand-in for the licence calls of the bar's native stub (IECollectorStub.dll).
   The real stub can't be had here, so this one always refuses: the copy is not registered
   and its trial is over. No setting, file, date or variable changes that. */
#include <string.h>

int DifHelp(const char *test, int *ret)
{
    if (strcmp(test, "Sir_Germ") == 0)
        *ret = 0; /* not registered */
    else if (strcmp(test, "DenLai") == 0)
        *ret = 1; /* the trial is over */
    return 0;
}
