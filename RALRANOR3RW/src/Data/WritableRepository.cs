/*
 * A base for user-editable item stores kept both as an in-memory HashSet and as an XML document
 * shaped Root/RootTag/ElementTag. The constructor runs under a named mutex: it loads or creates
 * the file, then marks the repository read-only if another holder keeps the file locked. Add,
 * Update and Delete change the document and the set together and persist through SaveDocument.
 * SaveDocument unlocks the file, ensures its folder exists, writes it through
 * CryptoHelper.EncryptXmlFile and locks it again. Loading upgrades older document versions and
 * hands the previous version to UpdateItems for migration in subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    public abstract class WritableRepository<T> : Repository, IWritableRepository<T> where T : IPersistableObject
    {
        /// <summary>
        /// Stays null when no file existed at load time until CreateDocument builds an empty
        /// skeleton.
        /// </summary>
        private XDocument asXDocument;
        /// <summary>
        /// Holds copies made by GetNewInstance, so callers' objects and stored items do not share
        /// state.
        /// </summary>
        protected HashSet<T> items;

        private bool isReadOnly;
        private readonly string repositoryVersion;
        private readonly string minimumRequiredApplicationVersion;

        protected abstract string ElementTag { get; }
        protected abstract string RootTag { get; }
        protected abstract string PrimaryKeyTag { get; }

        private XElement RootElement => asXDocument.Root.Element(RootTag);
        private IEnumerable<XElement> ItemElements => RootElement.Elements(ElementTag);

        public bool IsReadOnly => isReadOnly;

        /// <summary>
        /// True only for a non-blank key that no stored item uses. Update relies on the opposite
        /// result to mean the key exists.
        /// </summary>
        public bool PrimaryKeyAvailable(string primaryKey)
        {
            if (string.IsNullOrWhiteSpace(primaryKey))
            {
                return false;
            }
            return !items.Any(s => s.PrimaryKey == primaryKey);
        }

        private bool IdAvailable(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                return false;
            }
            return !items.Any(s => s.Id == guid);
        }

        /// <summary>
        /// Checks run in order: null, not user defined, blank key, key already taken, empty or
        /// already-used Id. Only then is the copy stored, its element appended and the file
        /// written.
        /// </summary>
        public void Add(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (!item.IsUserDefined)
            {
                throw new ArgumentException("item is not user defined", nameof(item));
            }
            if (string.IsNullOrWhiteSpace(item.PrimaryKey))
            {
                throw new ArgumentException("primary key missing", nameof(item));
            }
            if (!PrimaryKeyAvailable(item.PrimaryKey))
            {
                throw new ArgumentException("primary key is not valid", nameof(item));
            }
            if (!IdAvailable(item.Id))
            {
                throw new ArgumentException("provided guid is not valid", nameof(item));
            }
            items.Add(GetNewInstance(item));
            RootElement.Add(XElementFromItem(item));

            SaveDocument();
        }

        protected abstract XElement XElementFromItem(T source);

        protected abstract T GetNewInstance(T source);

        public void Delete(string primaryKey)
        {
            if (asXDocument == null)
            {
                return;
            }
            // An unknown key or a missing document is a silent no-op. Single throws if two
            // elements share the key.
            if (!ItemElements.Any(s => s.Element(PrimaryKeyTag).AsString() == primaryKey))
            {
                return;  
            }
            ItemElements.Single(s => s.Element(PrimaryKeyTag).AsString() == primaryKey).Remove();
            items.RemoveWhere(s => s.PrimaryKey == primaryKey);
            SaveDocument();
        }

        public bool Contains(T item, IEqualityComparer<T> comparer = null)
        {
            // Without a comparer, equality is by Id only.
            return comparer != null ? items.Any(s => comparer.Equals(s, item)) : items.Any(s => s.Id == item.Id);
        }

        /// <summary>
        /// SingleOrDefault throws if two items share the Id. When none matches, GetNewInstance
        /// receives default(T).
        /// </summary>
        public T GetById(Guid id) => GetNewInstance(items.SingleOrDefault(s => s.Id == id));

        public T GetByComparer(T item, IEqualityComparer<T> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }
            // The comparer is called with the argument first and the stored item second.
            return GetNewInstance(items.FirstOrDefault(s => comparer.Equals(item, s)));
        }

        public void Update(string primaryKey, T item)
        {
            if (!PrimaryKeyAvailable(primaryKey))
            {
                // The replacement is appended at the end of the root element, so the item's
                // position in the file changes. The file is saved before the set is updated.
                ItemElements.Single(s => s.Element(PrimaryKeyTag).AsString() == primaryKey).Remove();
                RootElement.Add(XElementFromItem(item));
                SaveDocument();
                // Single throws if the set has no item with the old key, even though the document
                // already changed.
                items.Remove(items.Single(s => s.PrimaryKey == primaryKey));
                items.Add(GetNewInstance(item));
            }
            else
            {
                throw new ArgumentException();
            }
        }

        private void SaveDocument()
        {
            UnlockFile();
            CheckFolder();
            // The file is unlocked only around the write, so this instance keeps it locked
            // otherwise.
            CryptoHelper.EncryptXmlFile(asXDocument, DbFilePath);
            LockFile();
        }

        private void CheckFolder()
        {
            var folder = System.IO.Path.GetDirectoryName(DbFilePath);
            if (string.IsNullOrWhiteSpace(folder))
            {
                return;
            }
            // Permissions are granted only when the folder is created here, not for a folder that
            // already exists. A path without a directory part skips this step.
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
                Helper.GrantFullControlToAllUsers(folder);
            }
        }

        protected WritableRepository(string dbFilePath, string repoVersion, string applicationVersion)
        {
            repositoryVersion = repoVersion;
            minimumRequiredApplicationVersion = applicationVersion;
            // Every subclass uses the same mutex name, so construction of any writable repository
            // waits for any other, across threads and processes using that name. WaitOne has no
            // timeout.
            using (var mutexInitRepository = new System.Threading.Mutex(false, "WritableRepository"))
            {
                mutexInitRepository.WaitOne();
                try
                {
                    if (string.IsNullOrWhiteSpace(dbFilePath)) 
                        throw new ArgumentNullException(nameof(dbFilePath));
                    try
                    {
                        InitRepository(dbFilePath);
                    }
                    catch (DbFileException exception)
                    {
                        // The exception is rethrown with true as the extra argument; message, file
                        // name and inner exception are kept.
                        throw new DbFileException(exception.Message, true, exception.FileName, exception.InnerException);
                    }
                    CreateDocument();
                    HandleMultipleInstances();
                }
                finally
                {
                    // Released in finally so that a failing load does not leave other constructors
                    // blocked.
                    mutexInitRepository.ReleaseMutex();
                }
            }
        }

        private void CreateDocument()
        {
            // Runs only when no file exists. In that case ReadFile left asXDocument null, so an
            // empty document carrying the current version attributes is written.
            if (System.IO.File.Exists(DbFilePath))
            {
                return;
            }
            if (asXDocument == null)
            {
                asXDocument = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"), new XElement("Root",
                        new XElement(RootTag,
                            new XAttribute(XmlTag.Version, repositoryVersion),
                            new XAttribute(XmlTag.MinimumRequiredApplicationVersion, minimumRequiredApplicationVersion)
                        )));
            }
            SaveDocument();
        }

        private void HandleMultipleInstances()
        {
            // The own lock is dropped first; otherwise the probe below would always fail against
            // this instance's own lock.
            UnlockFile();
            // Set before the check so that a repository whose exclusive open fails stays
            // read-only.
            isReadOnly = true;
            if (IsDbFileLockedForWrite())
            {
                return;
            }
            LockFile();
            isReadOnly = false;
        }

        private bool IsDbFileLockedForWrite()
        {
            System.IO.FileStream dbStream = null;
            try
            {
                // Opening with FileShare.None fails while any other handle is open. Only
                // IOException counts as locked; other exceptions such as
                // UnauthorizedAccessException propagate.
                dbStream = System.IO.File.Open(DbFilePath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (System.IO.IOException)
            {
                return true;
            }
            finally
            {
                dbStream?.Close();
            }
            return false;
        }

        protected override void ReadFile()
        {
            // A missing file gives an empty set and leaves document creation to the constructor.
            if (!System.IO.File.Exists(DbFilePath))
            {
                items = new HashSet<T>();
                return;
            }
            asXDocument = CryptoHelper.DecryptXmlFile(DbFilePath, true);
            if (asXDocument.Root == null || RootElement == null || RootElement.Attribute(XmlTag.Version) == null)
            {
                throw new XmlException();
            }
            UpdateEmptyGuids();
            // Captured before CheckVersion overwrites the attribute, so UpdateItems receives the
            // version the file had on disk.
            string oldDbVersion = RootElement.Attribute(XmlTag.Version).Value;
            CheckVersion(RootElement);
            // Built after any Guid or version upgrade, so items reflect the upgraded document.
            items = new HashSet<T>(ItemElements.Select(NewItemFromXElement));
            UpdateItems(oldDbVersion);
        }

        protected virtual void UpdateItems(string oldDbVersion)
        {
        }

        protected abstract T NewItemFromXElement(XElement el);

        private void UpdateEmptyGuids()
        {
            // Only documents at version "1.0" are repaired.
            if (RootElement.Attribute(XmlTag.Version).Value != "1.0")
            {
                return;
            }
            var guidElements = ItemElements.Elements(XmlTag.Guid).ToList();
            // If even one Guid element is empty, every Guid element gets a fresh value, including
            // those that were already set, and the document is saved.
            if (guidElements.All(s => s.AsGuid() != Guid.Empty))
            {
                return;
            }
            guidElements.ForEach(el =>
            {
                el.Value = Guid.NewGuid().ToString();
            });
            SaveDocument();
        }

        private void CheckVersion(XElement root)
        {
            var documentVersion = root.Attribute(XmlTag.Version).Value;
            // This is a string comparison, not a numeric one. Repository "1.2" against document
            // "1.0" is greater and upgrades the file, but "1.10" sorts below "1.9".
            var result = string.Compare(repositoryVersion, documentVersion, StringComparison.InvariantCulture);
            if (result == 0)
            {
                return;
            }
            if (result > 0)
            {
                // Version "1.0" documents get the minimum-version attribute added; later versions
                // have their existing attribute overwritten.
                if (string.Equals(documentVersion,"1.0"))
                {
                    root.Add(new XAttribute(XmlTag.MinimumRequiredApplicationVersion, minimumRequiredApplicationVersion));
                }
                else
                {
                    root.Attribute(XmlTag.MinimumRequiredApplicationVersion).Value = minimumRequiredApplicationVersion;
                }
                root.Attribute(XmlTag.Version).Value = repositoryVersion;
                SaveDocument();
                return;
            }
            // A document newer than this repository is refused. The exception carries the minimum
            // application version stored in the document.
            throw new DbFileVersionException(string.Empty, root.Attribute(XmlTag.MinimumRequiredApplicationVersion).Value);
        }

        protected static XElement XElementFromArray(string elName, double[] values)
        {
            var el = new XElement(elName);
            // Values are written in array order as XmlTag.Double children; an empty array gives an
            // empty element.
            foreach (var i in values)
            {
                el.Add(new XElement(XmlTag.Double, i));
            }
            return el;
        }
    }

    /// <summary>
    /// Short names used for the stored element and attribute names. Lookups are by exact name, so
    /// changing one makes existing files' values unreadable.
    /// </summary>
    public static class XmlTag
    {
        public static string MinimumRequiredApplicationVersion => "mrq";
        public static string Version => "v";
        public static string MotorsCustomRoot => "msc";
        public static string MotorsRoot => "ms";
        public static string MotorElement => "m";
        public static string Manufacturer => "mnf";
        public static string OrderNo => "o";
        public static string Guid => "i";
        public static string Frequency => "f";
        public static string RatedCurrent => "rc";
        public static string RatedTorque => "rt";
        public static string RatedPowerInKW => "rpk";
        public static string RatedPowerInHp => "rph";
        public static string RatedSpeed => "rs";
        public static string NumberOfPoles => "n";
        public static string EfficiencyClass => "e";
        public static string MomentOfInertia => "mi";
        public static string MaxMomentOfInertia => "mmi";
        public static string VoltageRange => "vr";
        public static string XAxis => "x";
        public static string Double => "d";
        public static string RelativeSpeedAxisPoints => "rsp";
        public static string DOLTorquePoints => "tp";
        public static string DOLCurrentPoints => "cp";
        public static string IsUserDefined => "ud";
        public static string IsHpValueFromCatalog => "hfc";
        public static string LoadsCustomRoot => "lsc";
        public static string LoadElement => "l";
        public static string LoadCurveType => "lct";
        public static string LoadDesignation => "ld";
        public static string TorqueAtRatedSpeed => "ltr";
        public static string MomentOfInertiaEstimatorType => "met";
        public static string StartingTimeType => "stt";
        public static string StartingTime => "sti";
        public static string LoadType => "lty";
        public static string AbsTorqueAtRatedSpeed => "ltrn";
        public static string IsRatedPowerBenchmarkForLoadCreation => "irpb";
        public static string PullupTorque => "pt";
        public static string PullupTorqueSpeed => "pts";
    }
}
