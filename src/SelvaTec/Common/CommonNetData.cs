namespace SelvaTec.Common
{
    /// <summary>
    /// Multiplayer enums: the match kind, who a message is for, the lobby's connection state and
    /// the kinds of message a race sends.
    /// </summary>
    public class CommonNetData
    {
        public enum GAME
        {
            NONE = 0,
            RANK_1ON1,
            RANK_4P,
            FRIENDLY,
        }

        public enum TARGET
        {
            ALL = 0,
            HOST,
            CLIENT,
        }

        public enum STATE
        {
            SEARCH = 0,
            CONNECTED,
        }

        public enum PLAY
        {
            SHARE_INFO = 0,
            INIT_NUMBER,
            INIT_NUMBER_COMPLETE,
            READY_STAGE,
            READY_STAGE_COMPLETE,
            MOVE_TO_GAME,
            CAR_INIT_POSITION,
            CAR_BATCH_COMPLETE,
            GAME_START,
            CAR_START,
            CAR_POS,
            CAR_STOP,
            EMOTION,
            GAME_END,
            RESULT,
            RESULT_COMPLETE,
            GAME_RESULT,
            GAME_RESULT_DATA,
            GAME_RESET,
        }
    }
}
