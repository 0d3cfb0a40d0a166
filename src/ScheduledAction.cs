using System;

// One step for the Scheduler: what to run and when, in seconds from the start.
public class ScheduledAction
{
	public float time;
	public Action action;
}
