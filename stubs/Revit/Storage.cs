// Stand-in for Revit's project and family files, extensible storage and updaters. Project (.rvt)
// and family (.rfa) files are JSON lists of element records, a format of this stand-in's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB.ExtensibleStorage;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    internal class ElementRecord
    {
        public string Class;
        public int Id;
        public string UniqueId;
        public string Name;
        public BuiltInCategory? Category;
        public Dictionary<string, object> Params;
        public Dictionary<string, object> Defaults;
        public Dictionary<string, int> Refs;
        public Dictionary<Guid, Dictionary<string, object>> Entities;
    }

    internal class ModelFile
    {
        public DisplayUnit Units;
        public List<ElementRecord> Elements = new List<ElementRecord>();
    }

    public partial class Document
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented, Converters = { new StringEnumConverter() } };

        public void SaveAs(string filepath)
        {
            var file = new ModelFile { Units = DisplayUnitSystem, Elements = Elements.Select(ToRecord).ToList() };
            File.WriteAllText(filepath, JsonConvert.SerializeObject(file, settings));
            PathName = filepath;
            Title = Path.GetFileNameWithoutExtension(filepath);
        }

        internal static ModelFile Read(string filepath) => JsonConvert.DeserializeObject<ModelFile>(File.ReadAllText(filepath), settings);

        internal void Load(string filepath)
        {
            var file = Read(filepath);
            DisplayUnitSystem = file.Units;
            PathName = filepath;
            Title = Path.GetFileNameWithoutExtension(filepath);
            Import(file.Elements, true);
        }

        /// <summary>Copies the elements into the destination, with new ids that their references
        /// follow.</summary>
        internal IList<Element> Copy(IEnumerable<Element> source, Document destination)
        {
            destination.CheckModifiable();
            return destination.Import(source.Select(ToRecord).ToList(), false);
        }

        IList<Element> Import(IList<ElementRecord> records, bool keepIds)
        {
            var ids = new Dictionary<int, ElementId>();
            var created = new List<Element>();
            foreach (var record in records)
            {
                var element = (Element)Activator.CreateInstance(typeof(Element).Assembly.GetType("Autodesk.Revit.DB." + record.Class), true);
                element.Document = this;
                element.Name = record.Name;
                element.Category = record.Category is BuiltInCategory c ? new Category(c) : null;
                Add(element, keepIds ? new ElementId(record.Id) : new ElementId(nextId), keepIds ? record.UniqueId : Guid.NewGuid().ToString());
                ids[record.Id] = element.Id;
                created.Add(element);
            }
            object Map(object value) => value is JObject o ? ids.TryGetValue((int)o["Id"], out var id) ? id : new ElementId((int)o["Id"])
                : value is long l ? (int)l : value;
            for (var i = 0; i < records.Count; i++)
            {
                var record = records[i];
                var element = created[i];
                foreach (var p in record.Params ?? new Dictionary<string, object>())
                    element.Add(p.Key, Map(p.Value));
                foreach (var p in record.Defaults ?? new Dictionary<string, object>())
                    ((Family)element).Defaults[p.Key] = Map(p.Value);
                foreach (var r in record.Refs ?? new Dictionary<string, int>())
                    element.Refs[r.Key] = (ElementId)Map(new JObject { ["Id"] = r.Value });
                foreach (var e in record.Entities ?? new Dictionary<Guid, Dictionary<string, object>>())
                    element.Entities[e.Key] = new Entity(Schema.Lookup(e.Key) ?? new Schema(e.Key, ""), e.Value);
            }
            return created;
        }

        static ElementRecord ToRecord(Element element)
        {
            object Save(object value) => value is ElementId id ? new JObject { ["Id"] = id.IntegerValue } : value;
            Dictionary<string, object> SaveAll(IEnumerable<KeyValuePair<string, object>> values) =>
                values.Any() ? values.ToDictionary(v => v.Key, v => Save(v.Value)) : null;
            return new ElementRecord
            {
                Class = element.GetType().Name,
                Id = element.Id.IntegerValue,
                UniqueId = element.UniqueId,
                Name = element.Name,
                Category = element.Category?.BuiltInCategory,
                Params = SaveAll(element.Params.ToDictionary(p => p.Key, p => p.Value.Value)),
                Defaults = element is Family family ? SaveAll(family.Defaults) : null,
                Refs = element.Refs.Count > 0 ? element.Refs.ToDictionary(r => r.Key, r => r.Value.IntegerValue) : null,
                Entities = element.Entities.Count > 0 ? element.Entities.ToDictionary(e => e.Key, e => e.Value.Fields) : null,
            };
        }
    }

    public class AddInId
    {
        readonly Guid guid;

        public AddInId(Guid guid) { this.guid = guid; }

        public Guid GetGUID() => guid;
    }

    public class UpdaterId
    {
        readonly Guid guid;

        /// <summary>
        /// The add-in id is not kept, unlike Revit, where an updater id pairs it with the updater's
        /// guid.
        /// </summary>
        public UpdaterId(AddInId addInId, Guid updaterGuid) { guid = updaterGuid; }

        public Guid GetGUID() => guid;
    }

    public enum ChangePriority { Annotations, Connections, DoorsOpeningsWindows, FloorsRoofsStructuralWalls, MEPAccessoriesFittingsSegmentsWires, MEPCalculations, MEPFixtures, MEPSystems, Rebar, RoomsSpacesZones, Structure, Views }

    /// <summary>Any change of an element's parameters, name or type.</summary>
    public class ChangeType { }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    public class UpdaterData
    {
        readonly Document document;
        readonly ICollection<ElementId> modified;

        internal UpdaterData(Document document, ICollection<ElementId> modified)
        {
            this.document = document;
            this.modified = modified;
        }

        public Document GetDocument() => document;
        public ICollection<ElementId> GetModifiedElementIds() => modified;
    }

    public static class UpdaterRegistry
    {
        class Registration
        {
            public IUpdater Updater;
            public ElementFilter Filter;
            public bool Enabled = true;
        }

        static readonly List<Registration> registrations = new List<Registration>();

        static Registration Find(UpdaterId id) => registrations.SingleOrDefault(r => r.Updater.GetUpdaterId().GetGUID() == id.GetGUID())
            ?? throw new ArgumentException("The updater is not registered.");

        public static bool IsUpdaterRegistered(UpdaterId id) => registrations.Any(r => r.Updater.GetUpdaterId().GetGUID() == id.GetGUID());

        public static void RegisterUpdater(IUpdater updater)
        {
            if (IsUpdaterRegistered(updater.GetUpdaterId()))
                throw new ArgumentException("The updater is already registered.");
            registrations.Add(new Registration { Updater = updater });
        }

        /// <summary>
        /// Each call replaces the updater's single filter and ignores the change type. Revit
        /// instead adds one trigger per call and fires it only on the kind of change given.
        /// </summary>
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Find(id).Filter = filter;
        public static void UnregisterUpdater(UpdaterId id) => registrations.Remove(Find(id));
        public static void DisableUpdater(UpdaterId id) => Find(id).Enabled = false;
        public static void EnableUpdater(UpdaterId id) => Find(id).Enabled = true;

        /// <summary>Runs each enabled updater on the modified elements that its trigger matches.</summary>
        internal static void Run(Document document, ICollection<ElementId> modified)
        {
            foreach (var registration in registrations.ToList())
            {
                var ids = modified.Where(id => document.GetElement(id) is Element e && registration.Filter?.PassesFilter(e) == true).ToList();
                if (registration.Enabled && ids.Count > 0)
                    registration.Updater.Execute(new UpdaterData(document, ids));
            }
        }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Schema
    {
        static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();

        internal Schema(Guid guid, string name)
        {
            GUID = guid;
            SchemaName = name;
            schemas[guid] = this;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public static Schema Lookup(Guid guid) => schemas.TryGetValue(guid, out var schema) ? schema : null;
    }

    public class SchemaBuilder
    {
        readonly Guid guid;
        string name = "";

        public SchemaBuilder(Guid guid) { this.guid = guid; }

        public void SetSchemaName(string schemaName) => name = schemaName;
        /// <summary>
        /// The field is not recorded, so Entity.Set accepts any field name and type, unlike Revit,
        /// which throws for a field that the schema does not define.
        /// </summary>
        public void AddSimpleField(string fieldName, Type fieldType) { }
        public Schema Finish() => new Schema(guid, name);
    }

    public class Entity
    {
        internal readonly Dictionary<string, object> Fields;

        public Entity() { }

        public Entity(Schema schema) : this(schema, new Dictionary<string, object>()) { }

        /// <summary>As in Revit, the schema must be registered.</summary>
        public Entity(Guid schemaGuid) : this(Schema.Lookup(schemaGuid) ?? throw new ArgumentException("The schema is not registered.")) { }

        internal Entity(Schema schema, Dictionary<string, object> fields)
        {
            Schema = schema;
            Fields = fields;
        }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        public void Set<T>(string fieldName, T value) => Fields[fieldName] = value;

        /// <summary>Values read back from a file are converted to the asked type.</summary>
        public T Get<T>(string fieldName) => Fields[fieldName] is T value ? value : JToken.FromObject(Fields[fieldName]).ToObject<T>();
    }

    public class ExtensibleStorageFilter : ElementFilter
    {
        readonly Guid schemaGuid;

        public ExtensibleStorageFilter(Guid schemaGuid) { this.schemaGuid = schemaGuid; }

        public override bool PassesFilter(Element element) => element.Entities.ContainsKey(schemaGuid);
    }
}
