/*
 * Identifies a kind of equation by a Guid and a name, both fixed at construction; only code inside
 * the assembly can create one.
 */
using System;

namespace Equations
{
    [Serializable]
    public class EquationType
    {
        private Guid _id;
        private string _name;

        internal EquationType(Guid id, string name)
        {
            _id = id;
            _name = name;
        }

        public Guid ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public override bool Equals(object obj)
        {
            EquationType type = obj as EquationType;
            if (null == type)
                return false;

            // Equality needs both the id and the name; hashing on the id alone stays consistent,
            // since equal types share an id.
            return type.ID.Equals(ID) && string.Compare(type.Name, Name) == 0;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("EquationType [{0}]: {1}", _id.ToString(), _name);
        }
    }
}
