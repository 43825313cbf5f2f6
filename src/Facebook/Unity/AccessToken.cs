/*
 * Holds a login token together with its user id, expiry and granted permissions, and checks every
 * field when it is built. It can be written back out as a JSON string of string values, keyed by
 * LoginResult's key names. The static CurrentAccessToken and all the setters can be assigned only
 * inside the assembly, so outside code can read tokens but not change them.
 */
namespace Facebook.Unity {
  using Facebook.MiniJSON;
  using System;
  using System.Collections.Generic;
    using System.Linq;
    
    
    public class AccessToken {
        
        public AccessToken(string tokenString, string userId, System.DateTime expirationTime, System.Collections.Generic.IEnumerable<string> permissions)
        {
            // An empty string is rejected the same way as null, and both throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(tokenString))
            {
                throw new System.ArgumentNullException("tokenString");
            }
            
            if (string.IsNullOrEmpty(userId))
            {
                throw new System.ArgumentNullException("userId");
            }
            
            // DateTime.MinValue is the default of an unset DateTime, so it is taken to mean that
            // no expiry was given.
            if (expirationTime == System.DateTime.MinValue)
            {
                throw new System.ArgumentException("Expiration time is unassigned");
            }
            
            if (permissions == null)
            {
                throw new System.ArgumentNullException("permissions");
            }

            this.TokenString = tokenString;
            this.ExpirationTime = expirationTime;
            this.Permissions = permissions;
            this.UserId = userId;
        }
        public static AccessToken CurrentAccessToken {
            get;
            internal set;
        }
        
        public string TokenString {
            get;
            internal set;
        }
        
        public DateTime ExpirationTime {
            get;
            internal set;
        }
        
        public IEnumerable<string> Permissions {
            get;
            internal set;
        }
        
        public string UserId {
            get;
            internal set;
        }
        
        internal string ToJson() {
            var dict = new Dictionary<string, string>();
            // Permissions become one comma-separated string: "email" and "user_friends" give
            // "email,user_friends", and an empty list gives "".
            dict[LoginResult.PermissionsKey] = string.Join(",", this.Permissions.ToArray());
            dict[LoginResult.ExpirationTimestampKey] = Utilities.TotalSeconds(this.ExpirationTime).ToString();
            dict[LoginResult.AccessTokenKey] = this.TokenString;
            dict[LoginResult.UserIdKey] = this.UserId;
            return Json.Serialize(dict);
        }
    }
}
