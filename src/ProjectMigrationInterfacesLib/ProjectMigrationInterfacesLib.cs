/*
 * Declares COM interop interfaces for migrating a project between versions. A version step pairs a
 * source and a target version. A step collection offers indexed access, a count and foreach
 * enumeration. An event interface receives begin/end notifications for the whole migration and for
 * single steps. Its last three interfaces are ordinary managed ones: a component reports, per step
 * collection or single step, whether migration is needed, and runs it with an info object carrying
 * the current step and a log file path.
 */
namespace ProjectMigrationInterfacesLib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIUnknown means calls go through the vtable in declared order, so
    /// members must not be reordered or removed.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("2E2AF44A-3256-4F8F-8704-C2740984C275")]
    public interface IDsMigrationSupportEvents
    {
        /// <summary>
        /// BeginMigration receives the whole step collection, and BeginMigrationStep receives one
        /// step. With ComImport and InternalCall, the runtime forwards each call to the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeginMigration([In, MarshalAs(UnmanagedType.Interface)] IDsVersionSteps VersionSteps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeginMigrationStep([In, MarshalAs(UnmanagedType.Interface)] IDsVersionStep VersionStep);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EndMigration();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EndMigrationStep();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("83CE458F-D697-4B09-9546-E8D95E7298B8")]
    public interface IDsMigrationSupportInfo
    {
        /// <summary>
        /// The SpecialName method named _VtblGap1_4 reserves four vtable slots not declared here.
        /// Removing it would shift VersionStep and LogFilePath onto the wrong slots.
        /// </summary>
        [SpecialName]
        void _VtblGap1_4();
        /// <summary>
        /// A get/set property takes two vtable slots, which is why the next DispId is 0x60010006.
        /// </summary>
        [DispId(0x60010004)]
        IDsVersionStep VersionStep { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x60010006)]
        string LogFilePath { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("5196B811-4228-4965-BD1D-32712F349CA7")]
    public interface IDsProductInfo
    {
        [DispId(0x60010000)]
        IDsVersionSteps ProductVersionHistory { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("04EC3321-7E23-4EE1-9002-C303C0969067")]
    public interface IDsVersion
    {
        /// <summary>
        /// Reserves nine slots before VersionString so its accessors land on the right vtable
        /// entries.
        /// </summary>
        [SpecialName]
        void _VtblGap1_9();
        [DispId(0x60010009)]
        string VersionString { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Reserves two more slots between the VersionString accessors and IsLessThan.
        /// </summary>
        [SpecialName]
        void _VtblGap2_2();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLessThan([In, MarshalAs(UnmanagedType.Interface)] IDsVersion pOther);
        /// <summary>
        /// Takes an IDsVersion and is dispatched through COM, separate from object.Equals(object).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Equals([In, MarshalAs(UnmanagedType.Interface)] IDsVersion pOther);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("D451CAC7-5CD9-4B7C-97B9-5FF3B2A6EC1D")]
    public interface IDsVersionStep
    {
        [DispId(0x60010000)]
        IDsVersion SourceVersion { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x60010002)]
        IDsVersion TargetVersion { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
    }

    /// <summary>
    /// Without an InterfaceType attribute, this interface defaults to dual. DefaultMember("Item")
    /// together with DispId(0) makes Item the default member.
    /// </summary>
    [ComImport, Guid("3A4BEBE2-2CA3-4A9E-AF4C-70E3724B74B4"), DefaultMember("Item")]
    public interface IDsVersionSteps : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        IDsVersionStep Item([In] int Index);
        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// DispId -4 is the standard new-enum ID. The custom marshaler wraps the COM enumerator as
        /// an IEnumerator, so foreach works on the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Implemented by a component whose files take part in the migration of a project.
    /// </summary>
    public interface IDsMigrationSupport
    {
        /// <summary>
        /// GetStatusInfo answers for a whole step collection, while GetStepInfo answers for a
        /// single step.
        /// </summary>
        IDsMigrationStatusInfo GetStatusInfo(IDsVersionSteps VersionSteps);
        IDsMigrationStepInfo GetStepInfo(IDsVersionStep VersionStep);
        /// <summary>
        /// MigrateAll receives the current step and log file path through the info object.
        /// </summary>
        bool MigrateAll(IDsMigrationSupportInfo info);
    }

    /// <summary>
    /// Whether a component's files need a migration and whether it can be done.
    /// </summary>
    public interface IDsMigrationStatusInfo
    {
        /// <summary>
        /// Both flags are settable, so the implementer fills them in after checking its files.
        /// </summary>
        bool MigrationRequired { get; set; }
        bool ReadyForMigration { get; set; }
    }

    /// <summary>
    /// What a component reports about one migration step.
    /// </summary>
    public interface IDsMigrationStepInfo
    {
    }
}
