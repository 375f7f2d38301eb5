/*
 * On Start, when Act is set, removes the scene's "Main Camera" and picks a game-controller prefab
 * from the current CommonState.Game mode. In non-release builds the inspector's testMode can
 * override that mode first. It then writes the stage name, bird-view map position and size, stage
 * style and time-attack limits into the shared CommonState. Only after that does it load the
 * prefab from Resources and instantiate it.
 */
using UnityEngine;
using SelvaTec.Common;

public class GameControlTower : MonoBehaviour
{
    public TEST_MODE testMode = TEST_MODE.NONE;
    
    public string StageNameENG;
    public string StageNameKOR;
    public CommonData.STAGE_STYLE stageStyle;

    public CommonData.CAR_MODEL cm;

    public Camera birdViewCamera;

    [Header("타임어택 설정 : 초단위, 모두 0이 아니어야함")]
    [Range(0, 600)]
    [Header("별3개 시간은 별2개 시간보다 작아야함")]
    public int Star3Limit = 0;

    [Range(0, 600)]
    [Header("별2개 시간은 별1개 시간보다 작아야함")]
    public int Star2Limit = 0;

    [Range(0, 600)]
    [Header("별1개 시간은 별3개, 별2개 시간보다 커야함")]
    public int Star1Limit = 0;

    public bool Act = true;

    void Start()
    {
        if (Act)
        {
            GameObject MainCamera = GameObject.Find("Main Camera");
            Destroy(MainCamera);

            // Fallback used when CommonState.Game matches none of the cases below.
            string prefabName = "GameController/GameControl";

            // Only PRACTICE and STAGE override the mode; NONE leaves CommonState.Game as it
            // already was.
            if (!CommonState.IsRelease)
            {
                switch (testMode)
                {
                    case TEST_MODE.PRACTICE:
                        CommonState.Game = CommonData.GAME.PRACTICE;
                        break;
                    case TEST_MODE.STAGE:
                        CommonState.Game = CommonData.GAME.GAME;
                        break;
                }
            }

            switch (CommonState.Game)
            {
                case CommonData.GAME.PRACTICE:
                    prefabName = "GameController/PracticeGameControl";
                    break;
                case CommonData.GAME.GAME:
                    prefabName = "GameController/GameControl";
                    break;
                case CommonData.GAME.MULTI:
                    prefabName = "GameController/MultiGameControl";
                    break;
            }

            if (!prefabName.Equals(string.Empty))
            {
                if (!CommonState.IsRelease)
                {
                    // Outside release builds the inspector car model is handed on as the test car.
                    CommonState.TestCar = cm;
                }

                string sceneName;
                UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                sceneName = scene.name;

                // Scenes with "Stage" in their name get their name from CommonStage. Any other
                // scene uses the inspector names, Korean by default and English only when the
                // language is ENG.
                if(sceneName.IndexOf("Stage") != -1)
                {
                    CommonState.StageName = CommonStage.Instance.StageName(sceneName);
                }
                else
                {
                    CommonState.StageName = StageNameKOR;

                    switch(CommonLanguage.Language)
                    {
                        case CommonData.Language.ENG:
                            CommonState.StageName = StageNameENG;
                        break;
                    }
                }

                // birdViewCamera must be assigned, since its position and orthographic size become
                // the map view.
                CommonState.MapPosition = birdViewCamera.transform.position;
                CommonState.MapSize = birdViewCamera.orthographicSize;
                CommonState.StageStyle = stageStyle;
                CommonState.IsTimeAttack = false;

                // Reset first so limits from an earlier stage never carry over when this stage has
                // no valid time attack.
                CommonState.Star3TimeLimit = 0;
                CommonState.Star2TimeLimit = 0;
                CommonState.TotalTime = 0;

                // Time attack is enabled only when all three limits are nonzero and strictly
                // increase from 3 stars to 1 star. For example, 60, 90 and 120 give Star3TimeLimit
                // 60, Star2TimeLimit 30 and TotalTime 120, so the limits are stored as offsets
                // back from Star1Limit.
                if (Star3Limit != 0 && Star2Limit != 0 && Star1Limit != 0)
                {
                    if (Star2Limit > Star3Limit && Star1Limit > Star2Limit)
                    {
                        CommonState.IsTimeAttack = true;
                        CommonState.Star3TimeLimit = Star1Limit - Star3Limit;
                        CommonState.Star2TimeLimit = Star1Limit - Star2Limit;
                        CommonState.TotalTime = Star1Limit;
                    }
                }

                GameObject prefab = (GameObject)Resources.Load(prefabName);
                Instantiate(prefab);
            }
        }
    }

    public enum TEST_MODE
    {
        NONE, STAGE, PRACTICE
    }
}
