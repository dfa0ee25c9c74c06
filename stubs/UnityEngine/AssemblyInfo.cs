// The Player drives the engine stand-in's device state (pointer over UI).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
