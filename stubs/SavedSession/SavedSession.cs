// Not part of the add-in: writes what a user's earlier sign-in leaves behind, for a session the
// services stand-in holds open: the add-in's own AutoLogin.xml (AutoLogin.SaveAutoLoginInfo) and
// the credentials as LoginManager keeps them in the registry. Tries and tests start behind the
// licence check with it; the host program never writes it.
//   mono stubs/SavedSession/bin/Debug/net48/SavedSession.exe normal.user
using System;
using System.Linq;
using cysaLin.Objects;
using cysaLin.ServerStandIn;
using Microsoft.Win32;

namespace SavedSession
{
    public static class SavedSession
    {
        public static void Write(string username)
        {
            var user = ServerData.Snapshot().Users.First(u => u.Username == username);
            new AutoLogin().SaveAutoLoginInfo(ServerData.LoginResultFor(username));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\cysaLin"))
            {
                key.SetValue("Username", Common.Encrypt(user.Username));
                key.SetValue("Password", Common.Encrypt(user.Password));
                key.SetValue("Email", Common.Encrypt(user.Email));
            }
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SavedSession.exe <username of the services stand-in>");
                return 2;
            }
            Write(args[0]);
            Console.WriteLine("Saved session of " + args[0] + " written to " + Config.LogPath + "AutoLogin.xml");
            return 0;
        }
    }
}
