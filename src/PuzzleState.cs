/// <summary>
/// Two enums; Cardinal's East and South values differ from Edge's EAST and SOUTH.
/// </summary>
public enum Gender { Female, Male }

public enum Cardinal { North, East, South, West }
