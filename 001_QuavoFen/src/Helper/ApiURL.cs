namespace QuavoFen.Helper
{
    public class ApiURL
    {
        /// <summary>
        /// Ends with a slash; callers that add a leading slash get a double slash.
        /// </summary>
        string url = "https://api.recommender.example/";

        
        public string GetApiURL()
        {
            return url;
        }
    }
}
