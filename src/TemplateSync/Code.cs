using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.Win32;
using CodePlex.RightsManagement.TemplateSync.Properties;
using CodePlex.RightsManagement.TemplateSync.WebService;

namespace CodePlex.RightsManagement.TemplateSync
{
    /// <summary>
    /// Templates are synced by comparing GUID-to-hash maps from the cluster and the local store.
    /// The local map is read only from file names of the form TMP-&lt;hash&gt;-&lt;encoded
    /// guid&gt;.&lt;extension&gt;, so the name is the sole record of what is stored.
    /// </summary>
    internal static class Code
    {
        // Specifies the types of delta between two collections.
        private enum Delta
        {
            // Indicates that an item was removed.
            Removed = -1,
            // Indicates that no change was observed.
            None = 0,
            // Indicates that an item was changed.
            Changed = 1,
            // Indicates that an item is new.
            New = 2
        }

        // Specifies the level at which log entries should be written to the log.
        private enum LogLevel
        {
            // Specifies verbose log entries along with higher precedence log entries.
            Verbose = 0,
            // Specifies information, warning and error log entries.
            Information = 1,
            // Specifies warning and error messages.
            Warning = 2,
            // Specifies error messages only.
            Error = 3
        }

        //***
        // Methods.
        //***

        // ************************************************************************
        // Syncs the local templates with those on an AD-RMS cluster.
        //
        // Return value:
        //     True if the templates are synced successfully. False if the templates
        //     could not be synced.
        // ************************************************************************

        internal static bool SyncTemplates()
        {
            // Get the cluster URI.
            string ClusterUri = GetClusterUri();
            // The run fails before reading or changing local files.
            if (ClusterUri == null)
            {
                AddLogEntry("The URI of the Active Directory Rights Management Services cluster could not be determined.", LogLevel.Error);
                return false;
            }

            // Get the template location.
            string TemplateLocation = GetTemplateLocation();

            // Get the cluster template hashes.
            Dictionary<Guid, string> ClusterTemplateHashes = GetClusterTemplateHashes(ClusterUri);
            // A null result must stop the run here. An empty dictionary would mark every local
            // template as Removed, so a cluster that cannot be reached would wipe the local store.
            if (ClusterTemplateHashes == null)
            {
                AddLogEntry("Could not connect to the Active Directory Rights Management Services cluster.", LogLevel.Error);
                return false;
            }

            // Get the local template hashes.
            Dictionary<Guid, string> LocalTemplateHashes = GetLocalTemplateHashes(TemplateLocation);

            // Calculate the deltas between the cluster and local templates.
            Dictionary<Guid, Delta> TemplateDeltas = CalculateTemplateDeltas(LocalTemplateHashes, ClusterTemplateHashes);

            // Process the deltas.
            try
            {
                // Errors from fetching templates propagate to here, while writes and deletes
                // swallow their own errors. A false result therefore means the fetch failed.
                ProcessTemplateDeltas(TemplateDeltas, LocalTemplateHashes, ClusterUri, TemplateLocation);
            }
            catch (Exception Ex)
            {
                AddLogEntry("Processing the template deltas failed with the following error: " + Ex.Message, LogLevel.Error);
                return false;
            }

            // Return true.
            return true;
        }

        // ************************************************************************
        // Get the URI of the AD-RMS cluster.
        //
        // Return value:
        //     The URI of the AD-RMS cluster.
        // ************************************************************************

        private static string GetClusterUri()
        {
            AddLogEntry("Attempting to get the URI of the AD-RMS cluster...", LogLevel.Verbose);
            string ClusterUri = null;

            // Attempt to get the cluster URI from the Service Connection Point (SCP) in Active Directory (AD).
            ClusterUri = GetClusterUriFromServiceConnectionPoint();

            // The SCP takes precedence. The registry is consulted only when the SCP is absent or
            // its value contains no "/_wmcs".
            if (ClusterUri != null)
            {
                AddLogEntry("The following URI of the AD-RMS cluster was retrieved: " + ClusterUri, LogLevel.Verbose);
                return ClusterUri;
            }

            // Attempt to get the cluster URI from the Windows registry.
            string RegistryLocation = GetRegistryLocation();

            if (RegistryLocation != null)
            {
                ClusterUri = GetClusterUriFromRegistry(RegistryLocation);
                if (ClusterUri != null)
                {
                    AddLogEntry("The following URI of the AD-RMS cluster was retrieved: " + ClusterUri, LogLevel.Verbose);
                    return ClusterUri;
                }
            }

            AddLogEntry("Failed to get the URI of the AD-RMS cluster.", LogLevel.Verbose);
            return ClusterUri;
        }

        // ************************************************************************
        // Gets the URI of the AD-RMS cluster from its Service Connection Point (SCP) in Active Directory
        // (AD).
        //
        // Return value:
        //     The URI of the AD-RMS cluster.
        // ************************************************************************

        private static string GetClusterUriFromServiceConnectionPoint()
        {
            AddLogEntry("Attempting to get the URI of the AD-RMS cluster from the Service Connection Point (SCP) in Active Directory (AD)...", LogLevel.Verbose);
            DirectoryEntry SCP;
            string DNCName;
            string ClusterUri = null;

            // Attempt to connect to AD.
            try
            {
                // The SCP location is relative to the domain, so the default naming context is
                // read from RootDSE and appended. A missing property or attribute value throws on
                // ToString, is caught below, and leads to the registry fallback.
                using (DirectoryEntry RootDSE = new DirectoryEntry("LDAP://RootDSE"))
                {
                    DNCName = RootDSE.Properties["defaultNamingContext"].Value.ToString();
                }

                SCP = new DirectoryEntry("LDAP://" + Settings.Default.ScpLocation + "," + DNCName);
                SCP.AuthenticationType = AuthenticationTypes.Secure;
                ClusterUri = SCP.Properties[Settings.Default.ScpDirectoryAttribute].Value.ToString();
                ClusterUri = ConvertServiceUri(ClusterUri);
                SCP.Close();
            }
            catch (Exception Ex)
            {
                AddLogEntry("Querying AD for the SCP of the AD-RMS cluster failed with the following error: " + Ex.Message, LogLevel.Verbose);
            }

            if (ClusterUri == null)
                AddLogEntry("Failed to get the URI of the AD-RMS cluster from the SCP in AD.", LogLevel.Verbose);
            else
                AddLogEntry("The following URI of the AD-RMS cluster was retrieved from the SCP in AD: " + ClusterUri, LogLevel.Verbose);

            return ClusterUri;
        }

        // ************************************************************************
        // Attempts to determine the Windows registry location where RMS client 
        // information would be stored.
        //
        // Return value:
        //     The Windows registry path of RMS client information or null.
        // ************************************************************************

        private static string GetRegistryLocation()
        {
            AddLogEntry("Attempting to get the Windows registry path where RMS client information is stored from the list of known compatible client locations...", LogLevel.Verbose);
            string RegistryLocation = null;
            string TemplateLocation;
            
            // The first location holding a template location value wins, so the order of
            // RegistryLocations matters. A missing key gives null, and a non-string value throws
            // on the cast and is skipped.
            foreach (string Location in Settings.Default.RegistryLocations)
            {
                AddLogEntry("Searching " + Location + "...", LogLevel.Verbose);
                TemplateLocation = null;

                try
                {
                    TemplateLocation = (string)Registry.GetValue(Location, Settings.Default.TemplateLocationKeyName, null);
                }
                catch (Exception Ex)
                {
                    AddLogEntry("Searching this registry location failed with the following error: " + Ex.Message, LogLevel.Verbose);
                }

                if (TemplateLocation != null)
                {
                    RegistryLocation = Location;
                    break;
                }
            }

            if (RegistryLocation == null)
                AddLogEntry("Failed to get the Windows registry path.", LogLevel.Verbose);
            else
                AddLogEntry("The following Windows registry path was retrieved: " + RegistryLocation, LogLevel.Verbose);

            return RegistryLocation;
        }

        // ************************************************************************
        // Gets the URI of the AD-RMS cluster from the Windows registry.
        //
        // Return value:
        //     The URI of the AD-RMS cluster.
        // ************************************************************************

        private static string GetClusterUriFromRegistry(string RegistryLocation)
        {
            AddLogEntry("Attempting to get the URI of the AD-RMS cluster from the Windows registry.", LogLevel.Verbose);
            AddLogEntry("Registry location: " + RegistryLocation, LogLevel.Verbose);
            string ClusterUri = null;
            string ClusterUriBuffer;
            string ConvertedClusterUri;

            // The first key name whose value converts wins. Values without "/_wmcs" are skipped
            // with a warning, and the search continues.
            foreach (string Location in Settings.Default.ClusterLocationKeyNames)
            {
                AddLogEntry("Querying " + Location + "...", LogLevel.Verbose);
                ClusterUriBuffer = null;

                try
                {
                    ClusterUriBuffer = (string)Registry.GetValue(RegistryLocation, Location, null);
                }
                catch (Exception Ex)
                {
                    AddLogEntry("Querying this key name failed with the following error: " + Ex.Message, LogLevel.Verbose);
                }

                if (ClusterUriBuffer != null)
                {
                    AddLogEntry("The following value was found: " + ClusterUriBuffer, LogLevel.Verbose);
                    ConvertedClusterUri = ConvertServiceUri(ClusterUriBuffer);

                    if (ConvertedClusterUri != null)
                    {
                        ClusterUri = ConvertedClusterUri;
                        break;
                    }
                    else
                    {
                        AddLogEntry("The following AD-RMS cluster found could not be converted into the service URI: " + ClusterUriBuffer, LogLevel.Warning);
                    }
                }
            }

            if (ClusterUri == null)
                AddLogEntry("Failed to get the URI of the AD-RMS cluster from the Windows registry.", LogLevel.Verbose);
            else
                AddLogEntry("The following URI of the AD-RMS cluster was retrieved from the Windows registry: " + ClusterUri, LogLevel.Verbose);

            return ClusterUri;
        }

        // ************************************************************************
        // Gets the location of the local user's store of templates.
        //
        // Return value:
        //     The path to the local user's template store.
        // ************************************************************************

        private static string GetTemplateLocation()
        {
            AddLogEntry("Getting the location of the local user store of templates", LogLevel.Verbose);
            string TemplateLocation;
            
            // Template location uses the same registry path that supplied the cluster URI. The
            // default location is used when no path or value is found.
            string RegistryLocation = GetRegistryLocation();
            if (RegistryLocation != null)
            {
                TemplateLocation = GetTemplateLocationFromRegistry(RegistryLocation);
                if (TemplateLocation != null)
                    return TemplateLocation;
            }

            TemplateLocation = GetTemplateLocationDefault();
            AddLogEntry("The following location of the local user store of templates was found: " + TemplateLocation, LogLevel.Verbose);

            return TemplateLocation;
        }

        // ************************************************************************
        // Gets the default location of the local user's store of templates.
        //
        // Return value:
        //     The default path to the local user's template store.
        // ************************************************************************

        private static string GetTemplateLocationDefault()
        {
            AddLogEntry("Getting the default location of the local user store of templates.", LogLevel.Verbose);
            string TemplateLocation = Settings.Default.TemplateLocationDefault;
            AddLogEntry("The following default location was found: " + TemplateLocation, LogLevel.Verbose);

            return TemplateLocation;
        }

        // ************************************************************************
        // Gets the location of the local user's store of templates from the Windows 
        // registry.
        //
        // Return value:
        //     The path to the local user's template store or null.
        // ************************************************************************
        
        private static string GetTemplateLocationFromRegistry(string RegistryLocation)
        {
            string TemplateLocation = null;

            try
            {
                // Trailing backslashes are trimmed because paths are built as TemplateLocation +
                // "\\" + FileName. If the value is missing, the null reference is swallowed and
                // the caller falls back to the default location.
                TemplateLocation = ((string)Registry.GetValue(RegistryLocation, Settings.Default.TemplateLocationKeyName, null)).TrimEnd(new char[] { '\\' });
            }
            catch
            {
            }

            return TemplateLocation;
        }

        // ************************************************************************
        // Gets the template hashes from the AD-RMS cluster.
        //
        // Return value:
        //     A dictionary containing the template hashes by Guid or null if the
        //     hashes could not be retrieved.
        // ************************************************************************

        private static Dictionary<Guid, string> GetClusterTemplateHashes(string ClusterUri)
        {
            TemplateDistributionWebService WebService = new TemplateDistributionWebService();
            // Requests authenticate as the current Windows user.
            WebService.Url = ClusterUri;
            WebService.Credentials = CredentialCache.DefaultCredentials;
            TemplateInformation ClusterTemplates;
            Dictionary<Guid, string> ClusterTemplateHashes = null;
            VersionData ClusterVersionData = new VersionData();
            ClusterVersionData.MinimumVersion = Settings.Default.MinimumVersion;
            ClusterVersionData.MaximumVersion = Settings.Default.MaximumVersion;
            WebService.VersionDataValue = ClusterVersionData;

            try
            {
                ClusterTemplates = WebService.AcquireTemplateInformation();
                Dictionary<Guid, string> Hashes = new Dictionary<Guid, string>();

                foreach (GuidHash TemplateHash in ClusterTemplates.GuidHash)
                {
                    // The cluster hash is normalized the same way as the hash stored in file
                    // names. Without this, a hash containing a character such as '/' would never
                    // equal the local copy and would show as Changed on every run. A duplicate
                    // GUID in the response throws, and the whole result becomes null.
                    Hashes.Add(new Guid(TemplateHash.Guid), NormalizeTemplateHash(TemplateHash.Hash));
                }

                ClusterTemplateHashes = Hashes;
                WebService.Dispose();
            }
            catch
            {
            }

            return ClusterTemplateHashes;
        }

        // ************************************************************************
        // Gets the template hashes of the local user's templates.
        //
        // Return value:
        //     A dictionary containing the template hashes by Guid.
        // ************************************************************************

        private static Dictionary<Guid, string> GetLocalTemplateHashes(string TemplateLocation)
        {
            Dictionary<Guid, string> LocalTemplateHashes = new Dictionary<Guid, string>();
            string[] Files;

            try
            {
                // A missing directory counts as an empty store. Other errors, such as access
                // denied, propagate to the caller.
                Files = Directory.GetFiles(TemplateLocation, "*." + Settings.Default.TemplateFileExtension);
            }
            catch (DirectoryNotFoundException)
            {
                return LocalTemplateHashes;
            }

            foreach (string File in Files)
            {
                string Xml = System.IO.File.ReadAllText(File);
                bool ValidTemplate = false;

                // This is a substring test, not an XML parse. Files containing none of the tags
                // are neither listed nor deleted, so they survive every sync.
                foreach (string Tag in Settings.Default.ValidTemplateTags)
                {
                    if (Xml.Contains(Tag))
                    {
                        ValidTemplate = true;
                        break;
                    }
                }

                if (ValidTemplate)
                {
                    string FileName = Path.GetFileNameWithoutExtension(File);

                    try
                    {
                        // An ArgumentException here comes from Add when a second file carries a
                        // GUID that is already listed. That file is deleted so each GUID keeps one
                        // file. Which duplicate survives depends on the order GetFiles returns. A
                        // badly formed name raises FormatException, which is not an
                        // ArgumentException, so it falls to the general catch below.
                        KeyValuePair<Guid, string> Pair = DecodeFileName(FileName);
                        LocalTemplateHashes.Add(Pair.Key, Pair.Value);
                    }
                    catch (ArgumentException)
                    {
                        // Delete the file ignoring any exceptions that might be thrown. 
                        try
                        {
                            System.IO.File.Delete(File);
                        }
                        catch
                        {
                        }

                        continue;
                    }
                    // Handle all other potential exceptions.
                    catch
                    {
                        // Only files whose names cannot be decoded reach this point. They are kept
                        // unless DeleteUnmanagedTemplates is set.
                        if (Settings.Default.DeleteUnmanagedTemplates)
                        {
                            // Delete the file ignoring any exceptions that might be thrown. 
                            try
                            {
                                System.IO.File.Delete(File);
                            }
                            catch
                            {
                            }
                        }

                        continue;
                    }
                }
            }

            return LocalTemplateHashes;
        }

        // ************************************************************************
        // Gets the templates from the AD-RMS cluster by their Guids.
        //
        // Return value:
        //     A list containing the templates.
        // ************************************************************************

        private static List<GuidTemplate> GetClusterTemplates(string ClusterUri, List<Guid> TemplateGuids)
        {
            TemplateDistributionWebService WebService = new TemplateDistributionWebService();
            WebService.Url = ClusterUri;
            WebService.Credentials = CredentialCache.DefaultCredentials;
            VersionData ClusterVersionData = new VersionData();
            ClusterVersionData.MinimumVersion = Settings.Default.MinimumVersion;
            ClusterVersionData.MaximumVersion = Settings.Default.MaximumVersion;
            WebService.VersionDataValue = ClusterVersionData;
            List<string> GuidStrings = new List<string>();

            foreach (Guid TemplateGuid in TemplateGuids)
            {
                // Guid.ToString gives the dashed form without braces, so braces are added for the
                // service.
                GuidStrings.Add("{" + TemplateGuid.ToString() + "}");
            }
            
            List<GuidTemplate> GuidTemplates = new List<GuidTemplate>();
            int IndexBase = 0;
            int MaximumCount = Settings.Default.MaximumTemplatesPerRequest;
            int RequestCount;

            // Requests are sent in batches of at most MaximumTemplatesPerRequest. For example, 25
            // GUIDs with a maximum of 10 give requests of 10, 10 and 5. An empty list sends no
            // request. The setting must be positive, because with 0 IndexBase never advances.
            while (IndexBase != GuidStrings.Count)
            {
                // Determine the number of templates to request.
                if ((GuidStrings.Count - IndexBase) > MaximumCount)
                {
                    RequestCount = MaximumCount;
                }
                else
                {
                    RequestCount = GuidStrings.Count - IndexBase;
                }

                GuidTemplates.AddRange(WebService.AcquireTemplates(GuidStrings.GetRange(IndexBase, RequestCount).ToArray()));
                IndexBase += RequestCount;
            }

            return GuidTemplates;
        }

        // ************************************************************************
        // Decode the template file name into its components.
        //
        // Parameters:
        //     FileName:
        //         The file name as a compound string containing the Guid and 
        //         hash of the template.
        //
        // Return value:
        //     The template Guid and hash as a KeyValuePair object.
        //
        // Exceptions:
        //     A FormatException indicates that the file name was not in the 
        //     correct format.
        //
        //     Any other exception indicates that some other error occurred that
        //     occurred while decoding the file name.
        // ************************************************************************

        private static KeyValuePair<Guid, string> DecodeFileName(string FileName)
        {
            Guid TemplateGuid;
            string TemplateHash;
            // The expected form is TMP-<hash>-<encoded guid>. A hash containing '-' yields more
            // than three parts and is rejected.
            string[] Components = FileName.Split(new char[] { '-' });

            if (Components.Length != 3 || Components[0] != "TMP")
            {
                // File name was not specified correctly.
                throw new FormatException();
            }

            TemplateGuid = DecodeGuid(Components[2]);

            // Guid.Empty is DecodeGuid's failure value, so a name that encodes the empty GUID is
            // rejected as well.
            if (TemplateGuid == Guid.Empty)
            {
                // The encoded Guid was not correct.
                throw new FormatException();
            }

            TemplateHash = Components[1];
            return new KeyValuePair<Guid, string>(TemplateGuid, TemplateHash);
        }

        // ************************************************************************
        // Calculates the template differentials between the AD-RMS cluster and the
        // local user.
        //
        // Return value:
        //     A dictionary containing the deltas between the local and cluster
        //     templates sorted by Guid.
        // ************************************************************************

        private static Dictionary<Guid, Delta> CalculateTemplateDeltas(Dictionary<Guid, string> LocalTemplateHashes, Dictionary<Guid, string> ClusterTemplateHashes)
        {
            // Classification removes entries from these copies, so the caller's dictionaries stay
            // intact. Example: local {A:h1, B:h2, C:h3} and cluster {A:h1, B:h9, D:h4} give A
            // None, B Changed, D New and C Removed.
            Dictionary<Guid, string> LocalDelta = new Dictionary<Guid, string>(LocalTemplateHashes);
            Dictionary<Guid, string> ClusterDelta = new Dictionary<Guid, string>(ClusterTemplateHashes);
            Dictionary<Guid, Delta> TemplateDeltas = new Dictionary<Guid, Delta>();

            // Find changed.
            foreach (KeyValuePair<Guid, string> ClusterPair in ClusterDelta)
            {
                if (LocalDelta.ContainsKey(ClusterPair.Key))
                {
                    // This is an ordinal, case-sensitive string comparison of two hashes that were
                    // normalized the same way.
                    if (LocalDelta[ClusterPair.Key] == ClusterPair.Value)
                    {
                        TemplateDeltas.Add(ClusterPair.Key, Delta.None);
                    }
                    else
                    {
                        TemplateDeltas.Add(ClusterPair.Key, Delta.Changed);
                    }
                }
            }

            // Remove all the unchanged and changed templates.
            foreach (KeyValuePair<Guid, Delta> TemplateDelta in TemplateDeltas)
            {
                LocalDelta.Remove(TemplateDelta.Key);
                ClusterDelta.Remove(TemplateDelta.Key);
            }

            // Find new.
            foreach (KeyValuePair<Guid, string> ClusterPair in ClusterDelta)
            {
                TemplateDeltas.Add(ClusterPair.Key, Delta.New);
            }

            // Find removed.
            foreach (KeyValuePair<Guid, string> LocalPair in LocalDelta)
            {
                TemplateDeltas.Add(LocalPair.Key, Delta.Removed);
            }

            return TemplateDeltas;
        }

        // ************************************************************************
        // Processes the templates deltas.
        // ************************************************************************

        private static void ProcessTemplateDeltas(Dictionary<Guid, Delta> TemplateDeltas, Dictionary<Guid, string> LocalTemplateHashes, string ClusterUri, string TemplateLocation)
        {
            // Get the list of new and changed Guids from the AD-RMS cluster.
            List<Guid> NewChangedGuids = new List<Guid>();

            foreach (KeyValuePair<Guid, Delta> TemplateDelta in TemplateDeltas)
            {
                if (TemplateDelta.Value == Delta.New || TemplateDelta.Value == Delta.Changed)
                {
                    NewChangedGuids.Add(TemplateDelta.Key);
                }
            }

            // Every new and changed template is fetched before any file is touched. If a request
            // fails here, the local store is left as it was.
            List<GuidTemplate> GuidTemplates = GetClusterTemplates(ClusterUri, NewChangedGuids);

            // Process the deltas.
            foreach (KeyValuePair<Guid, Delta> TemplateDelta in TemplateDeltas)
            {
                switch (TemplateDelta.Value)
                {
                    case Delta.Changed:
                        // The file name contains the hash, so the new version gets a different
                        // name. The old file must be deleted first, or both files would remain and
                        // the next scan would treat them as duplicates of one GUID. Changed and
                        // Removed entries only arise from keys in LocalTemplateHashes, so this
                        // lookup always finds them.
                        DeleteTemplate(TemplateDelta.Key, LocalTemplateHashes[TemplateDelta.Key], TemplateLocation);
                        WriteTemplate(GuidTemplates.Find(delegate(GuidTemplate t) { return new Guid(t.Guid) == TemplateDelta.Key; }), TemplateLocation);
                        break;
                    case Delta.Removed:
                        DeleteTemplate(TemplateDelta.Key, LocalTemplateHashes[TemplateDelta.Key], TemplateLocation);
                        break;
                    case Delta.New:
                        WriteTemplate(GuidTemplates.Find(delegate(GuidTemplate t) { return new Guid(t.Guid) == TemplateDelta.Key; }), TemplateLocation);
                        break;
                    default:
                        break;
                }
            }
        }

        // ************************************************************************
        // Writes a template to the file system.
        // ************************************************************************

        private static void WriteTemplate(GuidTemplate Template, string TemplateLocation)
        {
            string FileName = ConstructFilename(new Guid(Template.Guid), Template.Hash);
            string Path = TemplateLocation + "\\" + FileName;

            try
            {
                // The directory is created on the first write, because a missing store is read as
                // empty. Write errors are swallowed, so the template is not present and shows as
                // New on the next run.
                Directory.CreateDirectory(TemplateLocation);
                File.WriteAllText(Path, Template.Template);
            }
            catch
            {
            }
        }

        // ************************************************************************
        // Deletes a template from the file system.
        // ************************************************************************

        private static void DeleteTemplate(Guid Guid, string Hash, string TemplateLocation)
        {
            string FileName = ConstructFilename(Guid, Hash);
            string Path = TemplateLocation + "\\" + FileName;

            try
            {
                // File.Delete does not throw when the file does not exist, so deleting an already
                // missing template is harmless.
                File.Delete(Path);
            }
            catch
            {
            }
        }

        // ************************************************************************
        // Encodes an ActiveDirectory GUID for use in file names.
        //
        // Return value:
        //     The encoded template Guid.
        // ************************************************************************

        private static string EncodeGuid(Guid Guid)
        {
            string TemplateString = Guid.ToString();
            // Dashes are replaced so the encoded GUID adds no '-' separators of its own. That lets
            // DecodeFileName split the name into exactly three parts. For example,
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301 becomes
            // {3f2504e0;k4f89;k11d3;k9a0c;k0305e82c3301}.
            TemplateString = TemplateString.Replace("-", ";k");
            TemplateString = TemplateString.Insert(0, "{");
            TemplateString = TemplateString.Insert(TemplateString.Length, "}");
            return TemplateString;
        }

        // ************************************************************************
        // Decodes an ActiveDirectory GUID previously encoded by EncodeGuid.
        //
        // Return value:
        //     The decoded GUID.
        // ************************************************************************

        private static Guid DecodeGuid(string EncodedGuid)
        {
            string Buffer;
            Guid Result = Guid.Empty;

            Buffer = EncodedGuid;
            // Removing the braces and ";k" markers leaves 32 hex digits, which the Guid
            // constructor accepts. Parse failures return Guid.Empty instead of throwing.
            Buffer = Buffer.Replace("{", "");
            Buffer = Buffer.Replace("}", ""); 
            Buffer = Buffer.Replace(";k", "");

            try
            {
                Result = new Guid(Buffer);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            
            return Result;
        }

        // ************************************************************************
        // Removes the /_wmcs portion of the URI to the AD-RMS cluster. This can be
        // done reliably because _wmcs is an invalid DNS name per RFC 2396
        // (http://www.ietf.org/rfc/rfc2396.txt), which will cause .NET to not allow
        // the web reference to be created.
        //
        // Return value:
        //     The service URI of the AD-RMS cluster.
        // ************************************************************************

        private static string ConvertServiceUri(string ClusterUri)
        {
            string NewClusterUri = ClusterUri;
            int WmcsIndex = NewClusterUri.IndexOf("/_wmcs", StringComparison.CurrentCultureIgnoreCase);

            if (WmcsIndex == -1)
            {
                return null;
            }

            NewClusterUri = NewClusterUri.Substring(0, WmcsIndex);
            NewClusterUri += Settings.Default.WebServicePath;
            return NewClusterUri;
        }

        // ************************************************************************
        // Constructs a template file name from the Guid and hash.
        // ************************************************************************

        private static string ConstructFilename(Guid Guid, string Hash)
        {
            // Construct the file name from the template Guid and hash.
            StringBuilder FileName = new StringBuilder();
            FileName.Append("TMP-");
            FileName.Append(NormalizeTemplateHash(Hash));
            FileName.Append("-");
            FileName.Append(EncodeGuid(Guid));
            FileName.Append(".");
            FileName.Append(Settings.Default.TemplateFileExtension);
            return FileName.ToString();
        }

        // ************************************************************************
        // Removes invalid file name characters from a template hash so that it may
        // be used as a part of a file name.
        //
        // Return value:
        //     The template hash with all invalid characters removed.
        // ************************************************************************

        private static string NormalizeTemplateHash(string TemplateHash)
        {
            string NormalizedTemplateHash = TemplateHash;

            foreach (char Character in Path.GetInvalidFileNameChars())
            {
                // Invalid characters are dropped rather than escaped, so "ab/c+d==" becomes
                // "abc+d==". Two hashes that differ only in dropped characters therefore compare
                // equal.
                NormalizedTemplateHash = NormalizedTemplateHash.Replace(Character.ToString(), "");
            }

            return NormalizedTemplateHash;
        }

        // ************************************************************************
        // Logs a message to the console.
        // ************************************************************************

        private static void AddLogEntry(string Message, LogLevel LogLevel)
        {
            LogLevel CurrentLogLevel = (LogLevel)Settings.Default.LogLevel;

            // An entry is written only when its level is at or above the configured level. With
            // the setting at Warning (2), Verbose and Information are dropped. A setting above 3
            // suppresses everything, and one below 0 prints everything.
            if (CurrentLogLevel > LogLevel)
                return;

            Console.WriteLine(Message);
            Console.WriteLine();
        }
    }
}
