// Stand-in for the Unity engine's UnityWebRequest and WWWForm, handing on to .NET's HttpClient.
// A request is sent and answered in SendWebRequest, so the operation it returns is already done.
using System;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal MultipartFormDataContent content = new MultipartFormDataContent();

        public void AddField(string fieldName, string value) => content.Add(new StringContent(value), fieldName);
        public void AddBinaryData(string fieldName, byte[] contents) => content.Add(new ByteArrayContent(contents), fieldName, fieldName);
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static HttpClient client = new HttpClient();
        string url;
        WWWForm form;

        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.PostAsync(url, form.content).GetAwaiter().GetResult();
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : "HTTP " + (int)response.StatusCode;
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>
        /// Does nothing here, whereas Unity's UnityWebRequest.Dispose releases the request's native
        /// resources and its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public byte[] data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
