/*
 * The running game, shared by the device and the editor: builds the ClientManager (the tables are
 * loaded by now), starts it and ticks it every frame, which also ticks the scene and so the level.
 * Going to the background or quitting saves the records and the time the game was left.
 */
using ClientCore;
using Org.BouncyCastle.Utilities.Date;

public class InGameState : BaseGameState
{
    private ClientManager _client;

    public override void Enter()
    {
        _client = new ClientManager();
        _client.StartGame();
    }

    public override void Update()
    {
        if (_client != null)
            _client.Update();
    }

    public override void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            Save();
    }

    public override void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        GameRecord.System.SaveLastOnEndTime((int)(DateTimeUtilities.CurrentUnixMs() / 1000));
        GameRecord.Singleton.SaveUser(true);
    }
}
