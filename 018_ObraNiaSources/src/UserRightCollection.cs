/*
 * Holds user rights looked up by name, where a right counts as held only if it is present and
 * enabled.
 */
using System;


namespace ObraNia.Sources
{
    [Serializable]
    public class UserRightCollection : BaseCollection<UserRight>
    {
        public string GetUserRightString(IDVRSystem system, UserRightList right)
        {
            // The system argument is not used; the string comes from the right value alone.
            return DSSystem.GetUserRightString(right);
        }

        public bool HasRight(IDVRSystem system, UserRightList right)
        {
            return this.HasRight(GetUserRightString(system, right));
        }

        public bool HasRight(IDVRSystem system, params UserRightList[] rights)
        {
            // Returns true if any one of the given rights is held; a null or empty list gives
            // false.
            if (rights == null)
                return false;

            foreach (UserRightList right in rights)
            {
                if (this.HasRight(system, right) == true)
                    return true;
            }

            return false;
        }

        public bool HasRight(string Name)
        {
            UserRight r = FindByName(Name);
            return r != null && r.Enabled == true;
        }

        public UserRight FindByName(string Name)
        {
            return Find(delegate(UserRight r)
            {
                // The match ignores case, so "Admin" finds "admin".
                return String.Compare(r.Name, Name, true) == 0;
            });
        }

        public bool Exists(string name)
        {
            return Exists(delegate(UserRight r)
            {
                // Case-sensitive, unlike FindByName: here "Admin" does not match "admin".
                return String.Compare(r.Name, name) == 0;
            });
        }
    }
}
