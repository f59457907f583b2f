/*
 * A user account with a password expiry and a list of roles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DSEntities.Models
{
    public class DsUser : DsEntity<DsUser>
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public DateTime PasswordExpiration { get; set; }
        public IList<DsRole> Roles { get; set; }

        protected override DsUser Clone(DsUser shallow)
        {
            // Gives the copy its own list of cloned roles; Roles must not be null, or Select
            // throws.
            shallow.Roles = Roles.Select(r => r.Clone()).ToList();
            return shallow;
        }
    }
}
