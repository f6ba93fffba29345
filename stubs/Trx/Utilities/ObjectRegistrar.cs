// Stand-in for the Trx framework (Trx.Utilities): written from this project's callers.
using System.Collections.Generic;

namespace Trx.Utilities
{
    /// <summary>
    /// The process-wide registry of named objects: setting a name replaces what it held; an
    /// unknown name reads as null.
    /// </summary>
    public class ObjectRegistrar
    {
        private static readonly ObjectRegistrar Instance = new ObjectRegistrar();
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        private ObjectRegistrar()
        {
        }

        public static ObjectRegistrar GetInstance()
        {
            return Instance;
        }

        public object this[string name]
        {
            get
            {
                lock (_objects)
                {
                    object value;
                    return _objects.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (_objects)
                    _objects[name] = value;
            }
        }
    }
}
