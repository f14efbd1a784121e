/// <summary>
/// Parameterless callbacks used for UI and race events, such as TrackItemBehaviour.OnLevelSelected.
/// </summary>
public delegate void LevelSelected();

public delegate void PlayButtonClick();

public delegate void PlayCoinTakenSound();

public delegate void PlayStartEndGong();

public delegate void RaceFinished();
