/*
 * Holds a shared, writable API token string for the application.
 */
namespace HorizonApplication.Statics
{
    public static class Tokens
    {
        public static string APIToken = "API_TOKEN_PLACEHOLDER";
    }
}
