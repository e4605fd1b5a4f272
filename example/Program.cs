// The start: launches Loop Taxi on the engine stand-in and reads typed lines as taps (see README).
using System;
using UnityEngine;

AndroidJavaObject.printCalls = true;
Driver.Launch();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!Driver.Line(line)) break;
}
PlayerPrefs.Save();
