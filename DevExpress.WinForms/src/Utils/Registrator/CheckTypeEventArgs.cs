using System;

namespace DevExpress.Utils.Registrator
{
    //
    // Summary:
    //     Handles the DevExpress.Utils.Registrator.EditorsRepository.CheckType
    //     event.
    //
    // Parameters:
    //   type:
    //     An Object that defines a type.
    public delegate void CheckTypeHandler(Type type);
}
