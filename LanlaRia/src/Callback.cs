/// <summary>
/// Void callback delegates taking no argument, one argument or two arguments, overloaded by generic
/// arity.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T args);
public delegate void Callback<T, U>(T arg1, U arg2);
