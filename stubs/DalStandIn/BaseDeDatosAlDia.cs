// Stand-in for SQL Server (no SQL Server here; its schema is in no file): a plain IDalFactory that
// UcfeSrv loads through its DalFactoryTypeName setting ("DalStandIn.BaseDeDatosAlDia, DalStandIn").
// The database connects and is at the program's version; it holds one parameters row (key 1) with
// nothing in it (no licence); every list or array comes back empty, anything else as its type's
// default. It holds no rows and keeps nothing that is written.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace DalStandIn
{
    public class BaseDeDatosAlDia : IDalFactory
    {
        public IDalServices GetDalServices()
        {
            return (IDalServices)new Respuestas().GetTransparentProxy();
        }

        public IDalServices GetSecurityDalServices()
        {
            return GetDalServices();
        }

        private class Respuestas : RealProxy
        {
            public Respuestas() : base(typeof(IDalServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                object result;
                if (call.MethodName == "GetDatabaseVersion")
                    result = UcfeInfo.CurrentUcfeDbVersion;
                else if (call.MethodName == "CanConnect")
                    result = true;
                else if (type == typeof(Parametros))
                    result = Equals(call.InArgs[call.InArgCount - 1], Parametros.IdParametros) ? new Parametros { Id = Parametros.IdParametros } : null;
                else if (type.IsArray)
                    result = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    result = Activator.CreateInstance(type);
                else if (type.IsGenericType && type.IsInterface && type.GetGenericArguments().Length == 1
                         && type.IsAssignableFrom(typeof(List<>).MakeGenericType(type.GetGenericArguments())))
                    result = Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
                else
                    result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                // Out and ref arguments come back as their type's default (a count of 0).
                var args = (object[])call.Args.Clone();
                foreach (var parameter in call.MethodBase.GetParameters())
                    if (parameter.ParameterType.IsByRef)
                        args[parameter.Position] = parameter.ParameterType.GetElementType().IsValueType ? Activator.CreateInstance(parameter.ParameterType.GetElementType()) : null;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }
    }
}
