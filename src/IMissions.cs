using UnityEngine;

/// <summary>
/// Interface for FirstStrike-info tutorial
/// </summary>
public interface IMissions
{
    /// <summary>
    /// Done and Text take an index, presumably below Size.
    /// </summary>
    int Size { get; }

    bool Done(int nr);

    string Text(int nr);

}
