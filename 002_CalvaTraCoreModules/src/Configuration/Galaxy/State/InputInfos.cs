using System;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    /// <summary>
    /// Tells the formatter which fields of the input were set, so unset fields are left out of the
    /// request.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface ICompanyInfoInputInfo
    {
        bool IsIdSet { get; }

        bool IsNameSet { get; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface ICompanyLocalNameInputInfo
    {
        bool IsIdSet { get; }

        bool IsLocalNameSet { get; }

        bool IsLocalIdSet { get; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IServerInfoInputInfo
    {
        bool IsMachineIdSet { get; }

        bool IsVersionSet { get; }

        bool IsNameSet { get; }

        bool IsCompaniesSet { get; }
    }
}
