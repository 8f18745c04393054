/*
 * Test behaviour whose onclick builds a "GameFortuneCat" request and POSTs it to the game-start
 * endpoint through TPRequestMgr, expecting a LoginResponse.
 */
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void onclick()
    {
        var extraParams = TPRequestMgr<GameNet>.Instance.CreateRequest("GameFortuneCat");
        // The callback is empty, so both the success flag and the response are discarded.
        TPRequestMgr<GameNet>.Instance.StartRequest<LoginResponse>(extraParams, "/api/v1/game/start", (bool success, LoginResponse response) =>
        {
        }, "POST");
    }
    public void onclickBtn()
    {

    }
}
