namespace QuavoFen.Helper
{
    public class ApiURL
    {
        /// <summary>
        /// Ends with a slash, so callers add their path without a leading one. The setting
        /// QUAVOFEN_API_URL points it at another server.
        /// </summary>
        string url = System.Environment.GetEnvironmentVariable("QUAVOFEN_API_URL") ?? "https://api.recommender.example/";

        
        public string GetApiURL()
        {
            return url;
        }
    }
}
