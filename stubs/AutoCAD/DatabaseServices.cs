// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public enum DuplicateRecordCloning { Ignore = 1, Replace = 2 }

    public enum DwgVersion { AC1015 = 23, AC1018 = 25, AC1021 = 27, AC1024 = 29, AC1027 = 31, AC1032 = 33, Current = 33 }

    public enum FindFileHint { Default = 0 }

    public enum DxfCode
    {
        Start = 0,
        Text = 1,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataLayerName = 1003,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011,
        ExtendedDataReal = 1040,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
        XDataAsciiString = 1000,
        XDataRegAppName = 1001,
        XDataLayerName = 1003,
        XDataHandle = 1005,
        XDataXCoordinate = 1010,
        XDataWorldXCoordinate = 1011,
        XDataReal = 1040,
        XDataInteger16 = 1070,
    }

    public enum LineWeight
    {
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        LineWeight100 = 100,
        LineWeight106 = 106,
        LineWeight120 = 120,
        LineWeight140 = 140,
        LineWeight158 = 158,
        LineWeight200 = 200,
        LineWeight211 = 211,
    }

    public partial struct Handle
    {
        public Handle(long value) { Value = value; }

        public long Value { get; }

        public override string ToString() => Value.ToString("X");
    }

    public partial struct ObjectId : IEquatable<ObjectId>
    {
        private readonly Database _database;
        private readonly long _handle;

        internal ObjectId(Database database, long handle) { _database = database; _handle = handle; }

        public static ObjectId Null => default(ObjectId);

        public Database Database => _database;
        public bool IsNull => _database == null || _handle == 0;
        public bool IsValid => !IsNull && _database.Lookup(this) != null;
        public bool IsErased => !IsNull && _database.Lookup(this)?.IsErased == true;
        /// <summary>
        /// This equals IsErased here; in AutoCAD it is also true when an owner of the object is
        /// erased.
        /// </summary>
        public bool IsEffectivelyErased => IsErased;
        public Handle Handle => new Handle(_handle);

        /// <summary>
        /// The mode is ignored and nothing is opened, whereas AutoCAD opens the object in that mode
        /// and expects a Close.
        /// </summary>
        public DBObject Open(OpenMode mode) => Database.Resolve(this);

        public bool Equals(ObjectId other) => ReferenceEquals(_database, other._database) && _handle == other._handle;
        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);
        public override int GetHashCode() => _handle.GetHashCode() ^ (_database == null ? 0 : RuntimeHelpers.GetHashCode(_database));
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);

        /// <summary>
        /// This shows the handle in decimal; AutoCAD shows a per-session id that is not the handle.
        /// </summary>
        public override string ToString() => "(" + _handle + ")";
    }

    public partial class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        private long _nextHandle = 1;

        /// <summary>
        /// Both flags are ignored: every database gets model and paper space, layer 0, three
        /// linetypes and a Standard style and no other table, so the other table and dictionary ids
        /// stay null; AutoCAD builds a full drawing only when buildDefaultDrawing is true.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);

            var blockTable = new BlockTable();
            BlockTableId = AddObject(blockTable, ObjectId.Null);
            var modelSpace = new BlockTableRecord { Name = BlockTableRecord.ModelSpace, IsLayout = true };
            CurrentSpaceId = blockTable.Add(modelSpace);
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpaceName, IsLayout = true });

            var layerTable = new LayerTable();
            LayerTableId = AddObject(layerTable, ObjectId.Null);
            Clayer = layerTable.Add(new LayerTableRecord { Name = "0" });

            var linetypeTable = new LinetypeTable();
            LinetypeTableId = AddObject(linetypeTable, ObjectId.Null);
            ByLayerLinetype = linetypeTable.Add(new LinetypeTableRecord { Name = "ByLayer" });
            linetypeTable.Add(new LinetypeTableRecord { Name = "ByBlock" });
            linetypeTable.Add(new LinetypeTableRecord { Name = "Continuous" });

            var textStyleTable = new TextStyleTable();
            TextStyleTableId = AddObject(textStyleTable, ObjectId.Null);
            textStyleTable.Add(new TextStyleTableRecord { Name = "Standard" });
        }

        public TransactionManager TransactionManager { get; }

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId DimStyleTableId { get; }
        public ObjectId ViewportTableId { get; }
        public ObjectId ViewTableId { get; }
        public ObjectId UcsTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId LayoutDictionaryId { get; }
        public ObjectId PlotSettingsDictionaryId { get; }
        public ObjectId CurrentSpaceId { get; }
        public ObjectId ByLayerLinetype { get; }
        public ObjectId Clayer { get; set; }
        public LayerFilterTree LayerFilters { get; set; }

        public event ObjectEventHandler ObjectAppended;

        internal DBObject Lookup(ObjectId id) =>
            id.IsNull || !ReferenceEquals(id.Database, this) ? null : _objects.TryGetValue(id.Handle.Value, out DBObject obj) ? obj : null;

        internal DBObject Resolve(ObjectId id)
        {
            if (id.IsNull) throw new AcException(ErrorStatus.NullObjectId);
            return Lookup(id) ?? throw new AcException(ErrorStatus.KeyNotFound);
        }

        // Makes obj resident; the top transaction (if any) drops it again when it is disposed without Commit.
        internal ObjectId AddObject(DBObject obj, ObjectId ownerId)
        {
            if (!obj.ObjectId.IsNull) throw new AcException(ErrorStatus.AlreadyInDb);
            var id = new ObjectId(this, _nextHandle++);
            _objects.Add(id.Handle.Value, obj);
            obj.SetResident(id, ownerId);
            TransactionManager.TopTransaction?.Register(obj);
            ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            return id;
        }

        internal void RemoveObject(DBObject obj)
        {
            ObjectId id = obj.ObjectId;
            if (Lookup(id) != obj) return;
            DBObject owner = Lookup(obj.OwnerId);
            if (owner is SymbolTable table) table.RecordIds.Remove(id);
            else if (owner is BlockTableRecord record) record.EntityIds.Remove(id);
            _objects.Remove(id.Handle.Value);
            obj.SetResident(ObjectId.Null, ObjectId.Null);
        }

        public void ReadDwgFile(string fileName, System.IO.FileShare fileSharing, bool allowCPConversion, string password) => throw new NotSupportedException();
        public void SaveAs(string fileName, DwgVersion version) => throw new NotSupportedException();
        public void CloseInput(bool closeFile) => throw new NotSupportedException();
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation) => throw new NotSupportedException();
        public Database Wblock(ObjectId blockId) => throw new NotSupportedException();
        public Database Wblock(ObjectIdCollection identifiers, Point3d basePoint) => throw new NotSupportedException();
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase) => throw new NotSupportedException();
        public void Purge(ObjectIdCollection ids) => throw new NotSupportedException();
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier) => throw new NotSupportedException();
        public void LoadLineTypeFile(string lineTypeName, string fileName) => throw new NotSupportedException();
        public ObjectId AttachXref(string fileName, string blockName) => throw new NotSupportedException();
        public void ReloadXrefs(ObjectIdCollection xrefBlockIds) => throw new NotSupportedException();
        public void BindXrefs(ObjectIdCollection xrefBlockIds, bool insertBind) => throw new NotSupportedException();
        public void DetachXref(ObjectId xrefId) => throw new NotSupportedException();
        public void ResolveXrefs(bool useThreadEngine, bool doNewOnly) => throw new NotSupportedException();
        public XrefGraph GetHostDwgXrefGraph(bool includeGhosts) => throw new NotSupportedException();

        public void Dispose() { }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject) { DBObject = dbObject; }

        public DBObject DBObject { get; }
    }

    public partial class TransactionManager
    {
        private readonly List<Transaction> _open = new List<Transaction>();

        internal TransactionManager(Database database) { Database = database; }

        internal Database Database { get; }

        public Transaction TopTransaction => _open.Count == 0 ? null : _open[_open.Count - 1];

        public Transaction StartTransaction()
        {
            var transaction = new Transaction(this);
            _open.Add(transaction);
            return transaction;
        }

        internal void End(Transaction transaction, List<DBObject> created)
        {
            int index = _open.IndexOf(transaction);
            if (index < 0) return;
            _open.RemoveAt(index);
            if (created != null && index > 0) _open[index - 1].Created.AddRange(created);
        }
    }

    public partial class Transaction : IDisposable
    {
        private readonly TransactionManager _manager;
        private bool _ended;

        internal Transaction(TransactionManager manager) { _manager = manager; }

        internal List<DBObject> Created { get; } = new List<DBObject>();

        internal void Register(DBObject obj)
        {
            if (!Created.Contains(obj)) Created.Add(obj);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        /// <summary>
        /// The mode and forceOpenOnLockedLayer are ignored; AutoCAD refuses to open an entity on a
        /// locked layer for write unless that flag is set.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (id.IsNull) throw new AcException(ErrorStatus.NullObjectId);
            DBObject obj = id.Database.Resolve(id);
            if (obj.IsErased && !openErased) throw new AcException(ErrorStatus.WasErased);
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (obj.ObjectId.IsNull) throw new AcException(ErrorStatus.NotInDatabase);
            if (add) Register(obj);
            else Created.Remove(obj);
        }

        public void Commit()
        {
            if (_ended) return;
            _ended = true;
            _manager.End(this, Created);
        }

        /// <summary>
        /// This abort only drops objects created under the transaction; edits to objects that
        /// existed before stay, whereas AutoCAD undoes those too.
        /// </summary>
        public void Dispose()
        {
            if (_ended) return;
            _ended = true;
            for (int i = Created.Count - 1; i >= 0; i--) _manager.Database.RemoveObject(Created[i]);
            _manager.End(this, null);
        }
    }

    public abstract partial class DBObject : RXObject, IDisposable
    {
        private ObjectId _id;
        private ObjectId _ownerId;

        internal void SetResident(ObjectId id, ObjectId ownerId)
        {
            _id = id;
            _ownerId = ownerId;
        }

        public ObjectId ObjectId => _id;
        public ObjectId Id => _id;
        public ObjectId OwnerId => _ownerId;
        public Database Database => _id.Database;
        public Handle Handle => _id.Handle;
        public bool IsErased { get; private set; }
        public bool IsAProxy { get; }
        public ObjectId ExtensionDictionary { get; }

        public void CreateExtensionDictionary() => throw new NotSupportedException();

        // Open modes are not modelled: every object is writable, so these only keep the callers' calls valid.
        public void UpgradeOpen() { }
        public void Close() { }
        public void Dispose() { }

        public void Erase() => Erase(true);
        public void Erase(bool erasing) { IsErased = erasing; }
    }

    public partial class DBObjectCollection : Collection<DBObject> { }

    public partial class ObjectIdCollection : Collection<ObjectId> { }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public partial class ResultBuffer : IEnumerable<TypedValue>
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();

        public ResultBuffer() { }

        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();

        public IEnumerator<TypedValue> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }

        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    public partial struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }

        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    public abstract partial class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal List<ObjectId> RecordIds { get; } = new List<ObjectId>();

        private IEnumerable<SymbolTableRecord> Records =>
            RecordIds.Select(id => Database.Lookup(id)).OfType<SymbolTableRecord>().Where(r => !r.IsErased);

        public ObjectId this[string key]
        {
            get
            {
                SymbolTableRecord record = Records.FirstOrDefault(r => string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase));
                return record?.ObjectId ?? throw new AcException(ErrorStatus.KeyNotFound);
            }
        }

        public ObjectId Add(SymbolTableRecord value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (Database == null) throw new AcException(ErrorStatus.NotInDatabase);
            if (string.IsNullOrEmpty(value.Name)) throw new AcException(ErrorStatus.InvalidInput);
            if (Records.Any(r => string.Equals(r.Name, value.Name, StringComparison.OrdinalIgnoreCase)))
                throw new AcException(ErrorStatus.DuplicateRecordName);
            ObjectId id = Database.AddObject(value, ObjectId);
            RecordIds.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Records.Select(r => r.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public partial class BlockTable : SymbolTable { }

    public partial class LayerTable : SymbolTable { }

    public partial class LinetypeTable : SymbolTable { }

    public partial class TextStyleTable : SymbolTable { }

    public partial class LinetypeTableRecord : SymbolTableRecord { }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        internal const string PaperSpaceName = "*Paper_Space";

        internal List<ObjectId> EntityIds { get; } = new List<ObjectId>();

        public bool IsAnonymous { get; }
        public bool IsDependent { get; }
        public bool IsDynamicBlock { get; }
        public bool IsFromExternalReference { get; }
        public bool IsFromOverlayReference { get; }
        public bool IsLayout { get; internal set; }
        public ObjectId LayoutId { get; }
        public ObjectId DrawOrderTableId { get; }

        public ObjectId AppendEntity(Entity entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (Database == null) throw new AcException(ErrorStatus.NotInDatabase);
            ObjectId id = Database.AddObject(entity, ObjectId);
            EntityIds.Add(id);
            return id;
        }

        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) => throw new NotSupportedException();
        public ObjectIdCollection GetAnonymousBlockIds() => throw new NotSupportedException();

        public IEnumerator<ObjectId> GetEnumerator() =>
            EntityIds.Where(id => Database.Lookup(id) is DBObject o && !o.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public Colors.Color Color { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; }
        public Colors.Transparency Transparency { get; set; }
        public bool IsPlottable { get; set; } = true;
        public string Description { get; set; }
        public bool IsLocked { get; set; }
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
        public GraphicsInterface.FontDescriptor Font { get; set; }
    }

    public partial class ViewTableRecord : SymbolTableRecord
    {
        public bool IsPaperspaceView { get; set; }
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public sealed partial class HostApplicationServices
    {
        private const string ProductRootKey = @"Software\Autodesk\AutoCAD\R18.2\ACAD-8001:407";

        private HostApplicationServices() { }

        public static Database WorkingDatabase => Application.DocumentManager.MdiActiveDocument?.Database;
        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        public string UserRegistryProductRootKey => ProductRootKey;
        public string MachineRegistryProductRootKey => ProductRootKey;

        public string FindFile(string fileName, Database database, FindFileHint hint) => throw new NotSupportedException();
    }

    public static partial class SymbolUtilityServices
    {
        public static ErrorStatus ValidateCompatibleSymbolName(string name, bool isNewName, bool allowVerticalBar, bool isCaseSensitive) => throw new NotSupportedException();
        public static string RepairPreExtendedSymbolName(string oldName, bool allowVerticalBar) => throw new NotSupportedException();
        public static ObjectId GetBlockModelSpaceId(Database db) => throw new NotSupportedException();
    }

    public partial class IdMapping : IDisposable
    {
        public Database DestinationDatabase { get; set; }

        public void Dispose() { }
    }
}
