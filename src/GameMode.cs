public enum GameMode
{
    MAP,
    CHALLENGE,
    // Stage play, as LoseController and GameMeanController name it.
    NORMAL = MAP
}
