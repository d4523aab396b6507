using System;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

// Opens a session, shows the map page and closes the app after a delay.
using (QueAPI que = new QueAPI())
{
    que.Init();
    Console.WriteLine(que.GetAPIVersion());
    que.LaunchApp(QueAppT8.queAppMap);
    que.DelayClose = true;
}
