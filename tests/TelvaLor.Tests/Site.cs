using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace TelvaLor.Tests
{
    public class Site : IDisposable
    {
        public const string Address = "http://127.0.0.1:8081/";
        private readonly Process serve;
        /// <summary>
        /// Redirects are not followed, so tests can read the Location header.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(Address) };

        public Site()
        {
            // Runs the serve script with bash from five folders above the test output folder.
            var start = new ProcessStartInfo("bash", "serve") { UseShellExecute = false, WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../..") };
            start.EnvironmentVariables["PORT"] = "8081";
            serve = Process.Start(start);
            // Polls once a second for up to 180 tries, about three minutes, before giving up.
            for (int tries = 0; tries < 180; tries++, Thread.Sleep(1000))
            {
                try
                {
                    if (Send("/").IsSuccessStatusCode)
                    {
                        // Registers and signs in one fresh user, so the handler's cookies make
                        // every later request through this client a signed-in one.
                        string user = SiteTests.Unique();
                        Send("/Home/RegisterPerson", SiteTests.Person("Ann", user, "secret"));
                        Send("/Home/logedIn", SiteTests.Person("", user, "secret"));
                        return;
                    }
                }
                catch (AggregateException)
                {
                }
            }
            Dispose();
            throw new TimeoutException("the site did not start");
        }

        public HttpResponseMessage Send(string path, HttpContent form = null)
        {
            return (form == null ? client.GetAsync(path) : client.PostAsync(path, form)).Result;
        }

        public string Read(string path)
        {
            return Send(path).Content.ReadAsStringAsync().Result;
        }

        public string Location(string path, HttpContent form)
        {
            return Send(path, form).Headers.Location.ToString();
        }

        public void Dispose()
        {
            // Stops the bash process, then waits until it has exited.
            Process.Start("kill", serve.Id.ToString()).WaitForExit();
            serve.WaitForExit();
        }
    }
}
