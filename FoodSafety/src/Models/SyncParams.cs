/*
 * Holds sync settings: a static endpoint, a database file name and a JSON scheme descriptor. It
 * also holds per-instance User and Password text, which start empty and change through BaseModel's
 * ref-based SetProperty.
 */
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
    public class SyncParams : BaseModel
    {
        public static string URL { get { return "https://sync.example:8043/"; } }

        public static string DBFile { get { return "fieldproduction"; } }

        public static string Scheme { get { return "{\"scheme_type\":\"table\",\"table\":\"users\"}"; } }

        private string _password="";
        public string User
        {
            get { return (_user); }
            set { SetProperty(ref _user, value); }
        }
        private string _user="";
        public string Password
        {
            get { return (_password); }
            set { SetProperty(ref _password, value); }
        }

    }
}
