// Stand-in for Revit's database API (RevitAPI.dll), which can't be had here. It keeps a model in
// memory: elements with named parameters, families, types and instances, and transactions. Only
// the members that the add-in, the example host and the tests call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory { INVALID = -1, OST_StructConnections = -2009030 }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    public enum DisplayUnit { METRIC, IMPERIAL }

    public enum UnitSystem { Metric, Imperial }

    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => other?.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
    }

    /// <summary>
    /// ElementSet here has no members, unlike Revit's, which holds a set of elements that can be
    /// added to and counted.
    /// </summary>
    public class ElementSet { }

    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);

        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Transform
    {
        /// <summary>
        /// This identity carries no origin or basis vectors, unlike Revit's transform, which holds
        /// both.
        /// </summary>
        public static Transform Identity { get; } = new Transform();
    }

    public class CopyPasteOptions { }

    public class Definition
    {
        internal Definition(string name) { Name = name; }

        public string Name { get; }
    }

    public class Parameter
    {
        object value;

        internal Parameter(Element element, string name, object value)
        {
            Element = element;
            Definition = new Definition(name);
            this.value = value;
            StorageType = value is int ? StorageType.Integer : value is double ? StorageType.Double
                : value is string ? StorageType.String : StorageType.ElementId;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        /// <summary>Parameters are told apart by name; the id carries the name's hash.</summary>
        public ElementId Id => new ElementId(Definition.Name.GetHashCode());
        internal object Value => value;

        public int AsInteger() => value is int i ? i : 0;
        public double AsDouble() => value is double d ? d : 0.0;
        public string AsString() => value as string;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        /// <summary>Element ids show the referenced element's name, numbers their value.</summary>
        public string AsValueString() => value is ElementId id
            ? Element.Document.GetElement(id)?.Name ?? ""
            : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

        public bool Set(int v) => SetValue(StorageType.Integer, v);
        public bool Set(double v) => SetValue(StorageType.Double, v);
        public bool Set(string v) => SetValue(StorageType.String, v);
        public bool Set(ElementId v) => SetValue(StorageType.ElementId, v);

        // As in Revit, a value of another storage type is refused and nothing changes.
        bool SetValue(StorageType type, object v)
        {
            if (type != StorageType)
                return false;
            var old = value;
            Element.Document.Modify(Element, () => value = old);
            value = v;
            return true;
        }
    }

    public class Category
    {
        internal Category(BuiltInCategory category) { BuiltInCategory = category; }

        public BuiltInCategory BuiltInCategory { get; }
        public ElementId Id => new ElementId((int)BuiltInCategory);
    }

    public class Element
    {
        string name;
        internal readonly Dictionary<string, Parameter> Params = new Dictionary<string, Parameter>();
        internal readonly Dictionary<string, ElementId> Refs = new Dictionary<string, ElementId>();
        internal readonly Dictionary<Guid, Entity> Entities = new Dictionary<Guid, Entity>();

        public static ChangeType GetChangeTypeAny() => new ChangeType();

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; }
        public string UniqueId { get; internal set; }
        public Category Category { get; internal set; }

        public virtual string Name
        {
            get => name;
            set
            {
                var old = name;
                Document?.Modify(this, () => name = old);
                name = value;
            }
        }

        public IEnumerable<Parameter> Parameters => Params.Values;

        public Parameter LookupParameter(string name) => Params.TryGetValue(name, out var p) ? p : null;

        public ElementId GetTypeId() => Ref("Type")?.Id ?? ElementId.InvalidElementId;

        public void ChangeTypeId(ElementId typeId) => SetRef("Type", typeId);

        public Entity GetEntity(Schema schema) => Entities.TryGetValue(schema.GUID, out var e) ? e : new Entity();

        public void SetEntity(Entity entity)
        {
            Document.Modify(this, () => Entities.Remove(entity.Schema.GUID));
            Entities[entity.Schema.GUID] = entity;
        }

        internal void Add(string parameter, object value) => Params[parameter] = new Parameter(this, parameter, value);

        internal Element Ref(string name) => Refs.TryGetValue(name, out var id) ? Document.GetElement(id) : null;

        internal void SetRef(string name, ElementId id)
        {
            var old = Refs.TryGetValue(name, out var o) ? o : null;
            Document.Modify(this, () => Refs[name] = old);
            Refs[name] = id;
        }
    }

    public class ElementType : Element
    {
        public string FamilyName => (Ref("Family") as Family)?.Name ?? "";

        /// <summary>A copy of this type with all its parameters, under a new name.</summary>
        public ElementType Duplicate(string name)
        {
            var copy = (ElementType)Document.Copy(new[] { this }, Document).Single();
            copy.Name = name;
            return copy;
        }
    }

    public class FamilySymbol : ElementType
    {
        public Family Family => Ref("Family") as Family;

        bool active;

        public bool IsActive => active;

        public void Activate()
        {
            if (!active)
            {
                Document.Modify(this, () => active = false);
                active = true;
            }
        }
    }

    /// <summary>A loaded family. Its Defaults are the instance parameters that each placed
    /// instance starts with.</summary>
    public class Family : Element
    {
        internal readonly Dictionary<string, object> Defaults = new Dictionary<string, object>();

        /// <summary>The nested types that the family offers for its family-type parameters.</summary>
        public ISet<ElementId> GetFamilyTypeParameterValues(ElementId parameterId) => new HashSet<ElementId>(
            Document.Elements.OfType<NestedFamilyTypeReference>().Where(n => n.Ref("Family") == this).Select(n => n.Id));
    }

    /// <summary>Named "family : type", as Revit shows it in a family-type parameter.</summary>
    public class NestedFamilyTypeReference : Element
    {
        public string TypeName => Name.Substring(Name.IndexOf(" : ") + 3);
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Ref("Type") as FamilySymbol;
        public Element Host => Ref("Host");

        /// <summary>As in Revit, an instance is named after its type.</summary>
        public override string Name { get => Symbol?.Name ?? base.Name; set => base.Name = value; }
    }

    public class Level : Element { }

    public class SketchPlane : Element { }

    public class View : Element
    {
        public SketchPlane SketchPlane => Ref("SketchPlane") as SketchPlane;
    }

    public class ViewSchedule : View { }

    public class ProjectInfo : Element { }

    public class DataStorage : Element
    {
        /// <summary>
        /// The element is created even when no transaction is open, because its name is set before
        /// it has an id. Revit instead refuses to create an element outside a transaction.
        /// </summary>
        public static DataStorage Create(Document document) => (DataStorage)document.AddNew(new DataStorage(), "");
    }

    public class Transaction : IDisposable
    {
        readonly Document document;
        readonly Stack<Action> undo = new Stack<Action>();
        internal readonly HashSet<ElementId> Added = new HashSet<ElementId>();
        internal readonly HashSet<ElementId> Modified = new HashSet<ElementId>();
        TransactionStatus status;

        /// <summary>
        /// The name is not kept, unlike Revit, which shows a transaction's name in the undo list.
        /// </summary>
        public Transaction(Document document, string name)
        {
            this.document = document;
        }

        public TransactionStatus Start()
        {
            if (document.OpenTransaction != null)
                throw new InvalidOperationException("Another transaction is already open in the document.");
            document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }

        /// <summary>The registered updaters run on the modified elements before the changes are
        /// kept.</summary>
        public TransactionStatus Commit()
        {
            UpdaterRegistry.Run(document, Modified.Except(Added).ToList());
            document.OpenTransaction = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            while (undo.Count > 0)
                undo.Pop()();
            document.OpenTransaction = null;
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
                RollBack();
        }

        internal void Record(Element element, Action undoAction)
        {
            Modified.Add(element.Id);
            undo.Push(undoAction);
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> elements;

        public FilteredElementCollector(Document document) { elements = document.Elements; }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category?.BuiltInCategory == category);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);
        public ICollection<ElementId> ToElementIds() => elements.Select(e => e.Id).ToList();

        FilteredElementCollector Where(Func<Element, bool> predicate)
        {
            elements = elements.Where(predicate).ToList();
            return this;
        }

        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly BuiltInCategory category;

        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }

        public override bool PassesFilter(Element element) => element.Category?.BuiltInCategory == category;
    }

    public static class ElementTransformUtils
    {
        /// <summary>
        /// The transform and the options have no effect, unlike Revit, which moves the copies by
        /// the transform.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document source, ICollection<ElementId> ids, Document destination, Transform transform, CopyPasteOptions options)
            => source.Copy(ids.Select(source.GetElement), destination).Select(e => e.Id).ToList();
    }

    public partial class Document
    {
        readonly SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
        int nextId = 1;

        internal Document(Application application)
        {
            Application = application;
            Create = new Creation.Document(this);
        }

        public Application Application { get; }
        public Creation.Document Create { get; }
        public string PathName { get; private set; } = "";
        public string Title { get; internal set; } = "Project1";
        public DisplayUnit DisplayUnitSystem { get; internal set; }
        public ProjectInfo ProjectInformation => Elements.OfType<ProjectInfo>().FirstOrDefault();
        public bool IsModifiable => OpenTransaction != null;
        internal Transaction OpenTransaction { get; set; }
        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;

        public Element GetElement(string uniqueId) => Elements.FirstOrDefault(e => e.UniqueId == uniqueId);

        /// <summary>Loads the family file, a stand-in family in this model's file format. False
        /// when the file is missing or a family of that name is loaded already.</summary>
        public bool LoadFamily(string filename)
        {
            CheckModifiable();
            if (!System.IO.File.Exists(filename))
                return false;
            var file = Read(filename);
            if (file.Elements.Any(r => r.Class == nameof(Family) && Elements.OfType<Family>().Any(f => f.Name == r.Name)))
                return false;
            Import(file.Elements, false);
            return true;
        }

        /// <summary>
        /// The document is only removed from the open documents and saveModified is ignored, unlike
        /// Revit, which saves a modified document when it is true.
        /// </summary>
        public void Close(bool saveModified)
        {
            Application.Documents.Remove(this);
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null)
                throw new InvalidOperationException("The document can't be changed outside a transaction.");
        }

        /// <summary>Records a change for the open transaction; fails when none is open, as in Revit.
        /// Elements that are not yet part of a document change freely.</summary>
        internal void Modify(Element element, Action undo)
        {
            if (element.Id == null)
                return;
            CheckModifiable();
            OpenTransaction.Record(element, undo);
        }

        internal Element AddNew(Element element, string name, BuiltInCategory? category = null)
        {
            element.Document = this;
            element.Name = name;
            element.Category = category is BuiltInCategory c ? new Category(c) : null;
            return Add(element, new ElementId(nextId), Guid.NewGuid().ToString());
        }

        Element Add(Element element, ElementId id, string uniqueId)
        {
            if (OpenTransaction != null)
            {
                OpenTransaction.Added.Add(id);
                OpenTransaction.Record(element, () => elements.Remove(id.IntegerValue));
            }
            element.Id = id;
            element.UniqueId = uniqueId;
            elements[id.IntegerValue] = element;
            nextId = Math.Max(nextId, id.IntegerValue + 1);
            return element;
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        readonly DB.Document document;

        internal Document(DB.Document document) { this.document = document; }

        /// <summary>Places an instance of the active symbol on the host. It starts with the family's
        /// instance parameters, and its schedule level is the host's level.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType)
        {
            document.CheckModifiable();
            if (!symbol.IsActive)
                throw new InvalidOperationException("The symbol is not active.");
            // The location and the structural type are not used and the instance gets no
            // placement, unlike Revit, which puts it at the given point.
            var instance = new FamilyInstance();
            foreach (var value in symbol.Family.Defaults)
                instance.Add(value.Key, value.Value);
            if (host?.Ref("Level") is Level level)
                instance.Add("Schedule Level", level.Id);
            instance.Refs["Type"] = symbol.Id;
            if (host != null)
                instance.Refs["Host"] = host.Id;
            return (FamilyInstance)document.AddNew(instance, symbol.Name, symbol.Category?.BuiltInCategory);
        }
    }
}
