using UnityEngine;

public  class LastPlayVedio  
{
    
    /// <summary>
    /// Written by VALSATIAMoviePlayer.Play and read when a replay is requested; stays null until the
    /// first Play.
    /// </summary>
    public static string LastPlay;
}
