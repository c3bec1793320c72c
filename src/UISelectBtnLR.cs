/*
 * Left and right arrows on the stage select screen. After the cooldown, a release asks stage_group
 * to step to the next or previous stage, within limits taken from the cleared-stage count in
 * GameData. A press outside the cooldown plays the stage-select sound. IsBtnEnabled toggles the
 * child button's sprites and resizes its collider to show or hide the arrow's hit area.
 */
using UnityEngine;

public class UISelectBtnLR : MonoBehaviour {
    public ApplicationMainManager app_main = null;
    public StageImageSampleGroup stage_group = null;
    public float interval = 0.1f;
    private UIImageButton m_btn = null;
    
    private bool mIsPressed= false;
    private float mNextClick = 0f;
 
    void Start()
    {
        Init();
    }
    
    public void Init()
    {
        if (m_btn == null)
            m_btn = GetComponentInChildren<UIImageButton>();
        
        mNextClick = 0f;
    }
    
    void OnPress (bool isPressed)
    {
        mIsPressed = isPressed;
        
        if (m_btn == null)
        {
            m_btn = GetComponentInChildren<UIImageButton>();
            mNextClick = 0f;
        }
        
        if (!isPressed && mNextClick < Time.realtimeSinceStartup)
        {
            GameData gdata = Singleton<GameData>.instance;
            // Read fresh on each release rather than cached, so the limits follow the current
            // GameData value.
            int stage_cnt = gdata.GetCurrentClearStage();
            int stage_id = stage_group.GetStageID();

            switch(name)
            {
            case "select_right":

                // While the cleared count is at most STAGE_MAX, right moves only while the shown
                // stage is below that count. With 3 cleared, stage 2 steps to 3 but stage 3 stays.
                // Past STAGE_MAX, right moves with no limit.
                if(stage_cnt <= Define.STAGE_MAX)
                {
                    if(stage_id < stage_cnt)
                    {
                        stage_group.ChangeNext();
                    }
                }
                else
                {
                    stage_group.ChangeNext();
                }
                break;
                
            case "select_left":
                
                if(stage_cnt <= Define.STAGE_MAX)
                {
                    // Stage IDs start at 1, so under the same progress rule the left arrow stops
                    // at the first stage.
                    if(stage_id > 1)
                    {
                        stage_group.ChangePrev();
                    }
                }
                else
                {
                    stage_group.ChangePrev();
                }
                break;
                
            default:
                break;
            }
            
            mNextClick = Time.realtimeSinceStartup + interval;
        }
        else if (mNextClick < Time.realtimeSinceStartup)
        {
            AudioManager audio = app_main.GetAudioManager();
            if (audio != null)
                audio.PlaySE("stage_select");
        }
    }
    
    public void IsBtnEnabled (bool btnEnabled)
    {
        if (m_btn == null)
            m_btn = GetComponentInChildren<UIImageButton>();
        
        UISprite[] sprites = m_btn.GetComponentsInChildren<UISprite>();
        
        foreach(UISprite	sprite	in	sprites)
            sprite.enabled = btnEnabled;
        
        m_btn.enabled = btnEnabled;
        BoxCollider collider = m_btn.GetComponentInChildren<BoxCollider>();

        // Zero size stops hits while the collider stays enabled, and 77 by 59 restores the arrow's
        // area.
        if (btnEnabled)
        {
            collider.size = new Vector3(77,59,0);
        }
        else
        {
            collider.size = new Vector3(0,0,0);
        }
    }
}
