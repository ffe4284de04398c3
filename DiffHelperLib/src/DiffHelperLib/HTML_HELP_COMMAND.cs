namespace DiffHelperLib
{
    // Summary:
    //     Commands of the HTML Help API, passed to ShowHtmlHelp as integers.
    public static class HTML_HELP_COMMAND
    {
        public const int HH_DISPLAY_TOPIC = 0;
    }
}
