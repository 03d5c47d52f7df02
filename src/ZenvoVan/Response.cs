/*
 * Carries the outcome of one web request: a numeric code, error text, an id string and the parsed
 * body.
 */
namespace ZenvoVan
{
    public class Response
    {
        /// <summary>
        /// NetCom sets misformedResponse when a reported success had no usable reply.
        /// </summary>
        public const int successfullyCompleted = 1, misformedResponse = 2;
        public int responseCode;
        public string errorMessage;
        public string identificationString;
        public object response;

        public Response(string identificationString, int responseCode, string errorMessage = "")
        {
            this.identificationString = identificationString;
            this.responseCode = responseCode;
            this.errorMessage = errorMessage;
        }

        public void setResponse(object response)
        {
            this.response = response;
        }

        public object getResponse()
        {
            return response;
        }

        public bool hasResponse()
        {
            // A body counts only under code 1; any other code reports false even when response was
            // set.
            if (this.responseCode != 1)
            {
                return false;
            }
            else if (this.response == null)
            {
                return false;
            }

            return true;
        }
    }
}
