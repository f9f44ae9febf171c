// The start: builds the loading scene, then runs the commands on standard input, one a line, until
// the input ends or the game quits.
Host.Start();
string line;
while (!UnityEngine.Engine.quit && (line = System.Console.ReadLine()) != null)
	Host.Run(line);
