// Stand-in for the cloud identity and sync service (identities with linked logins, and key-value
// datasets per identity), kept plain: the service's store is a folder on this machine (setting
// CLOUD_SYNC_DIR, by default MazeGameCloud under the user's local data) with one folder per
// identity holding its logins and datasets; the identity this device was given, or the one a login
// it adds was already linked to, is kept in the game's data folder; each call answers a moment
// later in the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CloudSync
{
    public class SyncClient
    {
        private const float Delay = 0.2f;

        private static string ServiceDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CLOUD_SYNC_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MazeGameCloud");
                return dir;
            }
        }

        private static string IdentityCache { get { return Path.Combine(Application.persistentDataPath, "cloud_identity"); } }

        /// <summary>This device's identity, null until GetIdentity has made one.</summary>
        public string IdentityId { get { return File.Exists(IdentityCache) ? File.ReadAllText(IdentityCache) : null; } }

        /// <summary>Answers this device's identity, made and registered with the service on first use.</summary>
        public void GetIdentity(Action<string> done)
        {
            Engine.Later(Delay, () => done(Identity()));
        }

        private string Identity()
        {
            string id = IdentityId;
            if (id == null)
            {
                id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.Combine(ServiceDir, id));
                File.WriteAllText(IdentityCache, id);
            }
            return id;
        }

        /// <summary>
        /// Links a login of a provider (its access token) to this device's identity; a login already
        /// linked to an identity makes that one this device's identity from then on. The link is
        /// kept at once, as Save keeps its records; done is called when the service answers.
        /// </summary>
        public void AddLogin(string provider, string token, Action done)
        {
            string id = Identity();
            token = token ?? string.Empty;
            string linked = LinkedIdentity(provider, token);
            if (linked != null)
                File.WriteAllText(IdentityCache, linked);
            else
                File.WriteAllText(Path.Combine(ServiceDir, id, "login." + provider), token);
            Engine.Later(Delay, () =>
            {
                if (done != null)
                    done();
            });
        }

        private static string LinkedIdentity(string provider, string token)
        {
            foreach (string dir in Directory.GetDirectories(ServiceDir))
            {
                string login = Path.Combine(dir, "login." + provider);
                if (File.Exists(login) && File.ReadAllText(login) == token)
                    return Path.GetFileName(dir);
            }
            return null;
        }

        /// <summary>Whether this device's identity has a login of that provider linked.</summary>
        public bool HasLogin(string provider)
        {
            string id = IdentityId;
            return id != null && File.Exists(Path.Combine(ServiceDir, id, "login." + provider));
        }

        /// <summary>Answers the records of a dataset of this device's identity, none when it was never saved.</summary>
        public void Load(string dataset, Action<Dictionary<string, string>> done)
        {
            GetIdentity(id =>
            {
                Dictionary<string, string> records = new Dictionary<string, string>();
                string file = Path.Combine(ServiceDir, id, dataset + ".txt");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                            records[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                done(records);
            });
        }

        /// <summary>
        /// Replaces a dataset of this device's identity with these records, one "key=value" a line.
        /// The records are kept at once, as the service's local store keeps them, so a save made as
        /// the game quits is not lost; done is called when the sync answers, a moment later.
        /// </summary>
        public void Save(string dataset, Dictionary<string, string> records, Action done)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> r in records)
                lines.Add(r.Key + "=" + r.Value);
            File.WriteAllLines(Path.Combine(ServiceDir, Identity(), dataset + ".txt"), lines);
            Engine.Later(Delay, () =>
            {
                if (done != null)
                    done();
            });
        }
    }
}
