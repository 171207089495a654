// Stand-in for UniRx.ObservableWWW and WWWErrorException (UniRx): web requests as streams, over HttpClient, plus file URLs and plain paths.
using System.IO;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// Each subscription makes its own request. A "file://" URL or an absolute path reads (Get) or
    /// writes (Post) that file; anything else goes over HTTP. The result, or a
    /// <see cref="WWWErrorException"/>, arrives on the frame loop at a later step.
    /// </summary>
    public static partial class ObservableWWW
    {
        private static readonly HttpClient Client = new HttpClient();

        public static IObservable<string> Get(string url)
        {
            return Request(url, File.ReadAllText, async token =>
            {
                var response = await Client.GetAsync(url, token);
                EnsureSuccess(response);
                return await response.Content.ReadAsStringAsync();
            });
        }

        public static IObservable<byte[]> GetAndGetBytes(string url)
        {
            return Request(url, File.ReadAllBytes, async token =>
            {
                var response = await Client.GetAsync(url, token);
                EnsureSuccess(response);
                return await response.Content.ReadAsByteArrayAsync();
            });
        }

        /// <summary>
        /// To a file: writes the form's first part (the uploaded file) into the file, creating its
        /// folder, and answers an empty text.
        /// </summary>
        public static IObservable<string> Post(string url, WWWForm content)
        {
            var body = content.data;
            var headers = content.headers;
            var firstPart = content.Parts.Count > 0 ? content.Parts[0].Data : body;
            return Request(url, path =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, firstPart);
                return string.Empty;
            }, async token =>
            {
                var request = new ByteArrayContent(body);
                foreach (var header in headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                var response = await Client.PostAsync(url, request, token);
                EnsureSuccess(response);
                return await response.Content.ReadAsStringAsync();
            });
        }

        private static IObservable<T> Request<T>(string url, Func<string, T> fileRequest, Func<CancellationToken, Task<T>> webRequest)
        {
            return Rx.Create<T>(observer =>
            {
                var path = LocalPath(url);
                if (path != null)
                {
                    return Scheduler.MainThread.Schedule(() => Deliver(observer, url, () => fileRequest(path)));
                }

                var cancel = new CancellationTokenSource();
                webRequest(cancel.Token).ContinueWith(task => Scheduler.MainThread.Schedule(() =>
                {
                    if (!cancel.IsCancellationRequested)
                    {
                        Deliver(observer, url, () => task.Result);
                    }
                }));
                return System.Reactive.Disposables.Disposable.Create(cancel.Cancel);
            });
        }

        private static void Deliver<T>(IObserver<T> observer, string url, Func<T> result)
        {
            T value;
            try
            {
                value = result();
            }
            catch (Exception e)
            {
                observer.OnError(new WWWErrorException(url, e.GetBaseException().Message));
                return;
            }

            observer.OnNext(value);
            observer.OnCompleted();
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri(url).LocalPath;
            }

            return Path.IsPathRooted(url) ? url : null;
        }

        private static void EnsureSuccess(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            }
        }
    }

    /// <summary>
    /// A failed request: the URL and what went wrong (HTTP status, missing file ...).
    /// </summary>
    public partial class WWWErrorException : Exception
    {
        public WWWErrorException(string url, string error)
            : base(url + ": " + error)
        {
        }
    }
}
