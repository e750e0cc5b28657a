/*
 * Holds the base URL that each repository puts in front of its endpoint paths.
 */
namespace OBS_ACTION.INFRASTRUCTURE
{
    public class ApiSettings
    {
        public string BaseUrl { get; set; } = string.Empty;

    }
}
