using System;
using UnityEngine;

// Data structures for communication with the server.

public enum ErrorId
{
	NoError,
	Timeout,
	UnknownError
}

/// <summary>
/// Called with the parsed result of a successful query.
/// </summary>
public delegate void TemplateDelegate<T>(T response);
/// <summary>
/// Gets the query too, so a handler can see which request failed.
/// </summary>
public delegate void ErrorDelegate<T>(ErrorId errorId, string errorMessage, IQuery<T> query);

public interface IQuery<T>
{
	// Serialize outgoing query data
	string GetRawJSON { get; }
	// Deserialize incoming query data
	T ParseData(System.Object data);
}
