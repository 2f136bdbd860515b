// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        Session = 0x200000,
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }

        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags)
        {
            GroupName = groupName;
            GlobalName = globalName;
            Flags = flags;
        }

        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
            : this(groupName, globalName, flags)
        {
            LocalizedNameId = localizedNameId;
        }

        public string GlobalName { get; }
        public string GroupName { get; }
        public string LocalizedNameId { get; }
        public CommandFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed partial class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }

        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed partial class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }

        public Type Type { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public static partial class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }

    public partial class DynamicLinker
    {
        internal DynamicLinker() { }

        public int ProductLcid => CultureInfo.CurrentUICulture.LCID;
    }

    public enum ErrorStatus
    {
        OK = 0,
        InvalidInput,
        NullObjectId,
        WasErased,
        KeyNotFound,
        DuplicateRecordName,
        AlreadyInDb,
        NotInDatabase,
    }

    public partial class Exception : System.Exception
    {
        public Exception() : base(ErrorStatus.InvalidInput.ToString()) { ErrorStatus = ErrorStatus.InvalidInput; }
        public Exception(ErrorStatus errorStatus) : base(errorStatus.ToString()) { ErrorStatus = errorStatus; }
        public Exception(string message) : base(message) { ErrorStatus = ErrorStatus.InvalidInput; }

        public ErrorStatus ErrorStatus { get; }
    }

    public enum LispDataType
    {
        Int16 = 5003,
        Nil = 5019,
        T_atom = 5021,
    }

    public sealed partial class RXClass
    {
        internal RXClass(string name, string dxfName) { Name = name; DxfName = dxfName; }

        public string Name { get; }
        public string DxfName { get; }

        public override string ToString() => Name;
    }

    public abstract partial class RXObject
    {
        private static readonly Dictionary<Type, RXClass> Classes = new Dictionary<Type, RXClass>();

        private static readonly Dictionary<Type, string> DxfNames = new Dictionary<Type, string>
        {
            { typeof(DBPoint), "POINT" },
            { typeof(Polyline), "LWPOLYLINE" },
            { typeof(Line), "LINE" },
            { typeof(BlockReference), "INSERT" },
            { typeof(DBText), "TEXT" },
            { typeof(MText), "MTEXT" },
            { typeof(Hatch), "HATCH" },
            { typeof(Region), "REGION" },
            { typeof(Polyline2d), "POLYLINE" },
            { typeof(AttributeReference), "ATTRIB" },
            { typeof(AttributeDefinition), "ATTDEF" },
        };

        public static RXClass GetClass(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            lock (Classes)
            {
                if (!Classes.TryGetValue(type, out RXClass rx))
                {
                    string dxf = DxfNames.TryGetValue(type, out string d) ? d : type.Name.ToUpperInvariant();
                    rx = new RXClass("AcDb" + type.Name, dxf);
                    Classes.Add(type, rx);
                }
                return rx;
            }
        }

        public RXClass GetRXClass() => GetClass(GetType());

        public virtual object Clone() => throw new NotSupportedException();
    }
}
