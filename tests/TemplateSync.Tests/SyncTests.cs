/*
 * End-to-end tests of TemplateSync against the Python stub cluster, each inside its own Cluster,
 * so no store, home or log is shared between tests. They seed the cluster's templates and the
 * store, start and register the stub as each case needs, run the program, then check the last line
 * it printed, the resulting store files and the requests the stub logged. Failure cases cover no
 * registration, no server at all, and a server that answers only the first request. The last test
 * calls the proxy's asynchronous methods directly and checks their completed events.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CodePlex.RightsManagement.TemplateSync.WebService;
using Xunit;

namespace CodePlex.RightsManagement.TemplateSync.Tests
{
    public class SyncTests
    {
        /// <summary>
        /// The program's last printed line; tests match it with EndsWith.
        /// </summary>
        private const string Success = "FINISHED: The operation completed successfully...";
        private const string Failure = "FINISHED: The operation failed to complete successfully...";

        [Fact]
        public void SyncWritesNewAndChangedTemplatesAndDeletesRemovedAndUnmanagedOnes()
        {
            using (Cluster Cluster = new Cluster())
            {
                // Changed is on the cluster and in the store under an old hash, New is only on the
                // cluster, Removed is only in the store.
                Guid Changed = Guid.NewGuid(), New = Guid.NewGuid(), Removed = Guid.NewGuid();
                string ChangedName = Cluster.AddTemplate(Changed, Cluster.Template(Changed));
                string NewName = Cluster.AddTemplate(New, Cluster.Template(New));
                // The hash "OldHash" makes this name differ from the one AddTemplate derived, so
                // the template counts as changed.
                File.WriteAllText(Path.Combine(Cluster.Store, Cluster.FileName(Changed, "OldHash")), "<XrML xmlns=\"\" version=\"1.2\">old</XrML>");
                File.WriteAllText(Path.Combine(Cluster.Store, Cluster.FileName(Removed, "Hash")), Cluster.Template(Removed));
                // Misnamed.xml holds valid template content without the TMP- naming, and the
                // expected store below has it deleted; Untagged.xml is not XrML and is kept.
                File.WriteAllText(Path.Combine(Cluster.Store, "Misnamed.xml"), Cluster.Template(New));
                File.WriteAllText(Path.Combine(Cluster.Store, "Untagged.xml"), "<Other/>");
                Cluster.Start();
                Cluster.Register();

                Assert.EndsWith(Success, Cluster.RunTemplateSync());
                // After sync only the two cluster templates under their hash names and
                // Untagged.xml remain.
                Assert.Equal(new[] { ChangedName, NewName, "Untagged.xml" }.OrderBy(Name => Name), Cluster.StoreFiles);
                Assert.Equal(Cluster.Template(Changed), File.ReadAllText(Path.Combine(Cluster.Store, ChangedName)));
                Assert.Equal(Cluster.Template(New), File.ReadAllText(Path.Combine(Cluster.Store, NewName)));
                // The stub logs each request with a count: 2 templates listed, then both Changed
                // and New fetched in one request.
                Assert.Equal(new[] { "AcquireTemplateInformation 2", "AcquireTemplates 2" }, Cluster.Requests);

                // A second run on a store already in sync leaves the files as they are and adds
                // only one listing request, with no fetch.
                string[] Files = Cluster.StoreFiles;
                Assert.EndsWith(Success, Cluster.RunTemplateSync());
                Assert.Equal(Files, Cluster.StoreFiles);
                Assert.Equal(new[] { "AcquireTemplateInformation 2", "AcquireTemplates 2", "AcquireTemplateInformation 2" }, Cluster.Requests);
            }
        }

        [Fact]
        public void SyncFetchesTemplatesInBatchesOfTheMaximumPerRequest()
        {
            using (Cluster Cluster = new Cluster())
            {
                // 26 templates, one more than the per-request limit the expected log shows.
                string[] Names = Enumerable.Range(0, 26).Select(i => Guid.NewGuid()).Select(Guid => Cluster.AddTemplate(Guid, Cluster.Template(Guid))).ToArray();
                Cluster.Start();
                Cluster.Register();

                Assert.EndsWith(Success, Cluster.RunTemplateSync());
                Assert.Equal(Names.OrderBy(Name => Name), Cluster.StoreFiles);
                // 26 needed templates are fetched as 25 and then 1.
                Assert.Equal(new[] { "AcquireTemplateInformation 26", "AcquireTemplates 25", "AcquireTemplates 1" }, Cluster.Requests);
            }
        }

        [Fact]
        public void SyncFailsWhenNoClusterIsRegistered()
        {
            using (Cluster Cluster = new Cluster())
            {
                // Neither Start nor Register was called, so the home holds no registered cluster.
                string Output = Cluster.RunTemplateSync();

                Assert.Contains("could not be determined", Output);
                Assert.EndsWith(Failure, Output);
            }
        }

        [Fact]
        public void SyncFailsAndLeavesTheStoreWhenTheClusterCannotBeReached()
        {
            using (Cluster Cluster = new Cluster())
            {
                Guid Guid = Guid.NewGuid();
                File.WriteAllText(Path.Combine(Cluster.Store, Cluster.FileName(Guid, "Hash")), Cluster.Template(Guid));
                // Registered but never started, so nothing listens on the port.
                Cluster.Register();

                string Output = Cluster.RunTemplateSync();

                Assert.Contains("Could not connect", Output);
                Assert.EndsWith(Failure, Output);
                // The existing store file survives the failed run.
                Assert.Equal(new[] { Cluster.FileName(Guid, "Hash") }, Cluster.StoreFiles);
            }
        }

        [Fact]
        public void SyncFailsAndLeavesTheStoreWhenTheClusterIsLostWhileTemplatesAreFetched()
        {
            using (Cluster Cluster = new Cluster())
            {
                Guid Guid = Guid.NewGuid();
                File.WriteAllText(Path.Combine(Cluster.Store, Cluster.FileName(Guid, "Hash")), Cluster.Template(Guid));
                Cluster.Register();
                // A cluster that lists the template as changed, then stops before the templates are fetched.
                HttpListener Listener = new HttpListener();
                // Binds the port Register recorded, so TemplateSync sends its requests here.
                Listener.Prefixes.Add("http://127.0.0.1:" + Cluster.Port + "/");
                Listener.Start();
                // BeginGetContext is called once, so only the first request is answered.
                Listener.BeginGetContext(Result =>
                {
                    HttpListenerContext Context = Listener.EndGetContext(Result);
                    Context.Response.ContentType = "text/xml; charset=utf-8";
                    // Closing the connection and then stopping the listener leaves nothing to
                    // answer the following AcquireTemplates request.
                    Context.Response.KeepAlive = false;
                    // Lists one template whose hash "NewHash" differs from "Hash" in the store
                    // file's name, so TemplateSync goes on to fetch it.
                    Context.Response.Close(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                        + "<AcquireTemplateInformationResponse xmlns=\"http://microsoft.com/DRM/TemplateDistributionService\"><AcquireTemplateInformationResult><GuidHashCount>1</GuidHashCount>"
                        + "<GuidHash><Guid>{" + Guid + "}</Guid><Hash>NewHash</Hash></GuidHash></AcquireTemplateInformationResult></AcquireTemplateInformationResponse></soap:Body></soap:Envelope>"), true);
                    Listener.Stop();
                }, null);

                string Output = Cluster.RunTemplateSync();

                Assert.EndsWith(Failure, Output);
                // Even though the template was listed as changed, the old file is neither replaced
                // nor deleted.
                Assert.Equal(new[] { Cluster.FileName(Guid, "Hash") }, Cluster.StoreFiles);
            }
        }

        [Fact]
        public void ProxyRaisesCompletedEventsForAsynchronousCalls()
        {
            using (Cluster Cluster = new Cluster())
            {
                Guid Guid = Guid.NewGuid();
                string Name = Cluster.AddTemplate(Guid, Cluster.Template(Guid));
                Cluster.Start();
                // The proxy is pointed at the stub's URL directly, so no Register is needed.
                TemplateDistributionWebService WebService = new TemplateDistributionWebService { Url = Cluster.ServiceUrl };
                TemplateInformation Information = null;
                GuidTemplate[] Templates = null;
                // One event serves both calls; Reset before the second call keeps the first Set
                // from satisfying the second wait.
                ManualResetEvent Done = new ManualResetEvent(false);
                WebService.AcquireTemplateInformationCompleted += (Sender, e) => { Information = e.Result; Done.Set(); };
                WebService.AcquireTemplatesCompleted += (Sender, e) => { Templates = e.Result; Done.Set(); };

                WebService.AcquireTemplateInformationAsync();
                // Waits at most 30 seconds; a timeout fails the test instead of hanging.
                Assert.True(Done.WaitOne(30000));
                Assert.Equal(1, Information.GuidHashCount);
                Assert.Equal(Guid.ToString(), Information.GuidHash.Single().Guid);
                // Dropping "/" from the listed hash gives the same file name AddTemplate computed,
                // tying the stub's hash to the Base64 SHA-1 of the text.
                Assert.Equal(Cluster.FileName(Guid, Information.GuidHash.Single().Hash.Replace("/", "")), Name);

                Done.Reset();
                // Asks for the known GUID plus a random unknown one; Single below requires exactly
                // one template back.
                WebService.AcquireTemplatesAsync(new[] { "{" + Guid + "}", "{" + Guid.NewGuid() + "}" });
                Assert.True(Done.WaitOne(30000));
                Assert.Equal(Cluster.Template(Guid), Templates.Single().Template);
                // The hash returned with the template matches the one from the listing.
                Assert.Equal(Information.GuidHash.Single().Hash, Templates.Single().Hash);
            }
        }
    }
}
