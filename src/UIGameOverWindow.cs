/*
 * Shows the end-of-run screen: a random tip, the score, and a resurrect button whose availability
 * follows the GameManager's remaining resurrection count. Opening the window also reports the
 * score and play count through the DataManager. A separate button asks the DataManager for a
 * leaderboard. The tip list is built in Awake, so CallUIGameOverWindow depends on Awake having run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIGameOverWindow : MonoBehaviour
{
    GameManager     _GameManager;
    public  Text    _HeaderText;
    public  Text    _TipText;
    public  Text    _ScoreText;
    public  List<string>    _TipList;
    public  Text    _ResurrectDesText;
    public  GameObject      _ResurrectBTNCover;
    public  AnimatedButton  _ResurrectBTN;
    
    public  Text    _ReTryGuideText;
    
    void    Awake()
    {
        // Looked up through the parent hierarchy, so this window has to sit under the object that
        // holds the GameManager.
        _GameManager = GetComponentInParent<GameManager>();
        
        SetTip();
    }
    
    void    SetTip()
    {
        // A new list replaces whatever the public field held from the inspector, so tips entered
        // there are discarded.
        _TipList = new List<string>();
        
        _TipList.Add("인간을 공격할 경우, 인간들의 적으로 간주될 수 있습니다.");
        _TipList.Add("체력과 마나는 시간이 지남에 따라 조금씩 찹니다.");
        _TipList.Add("행성의 숙주 좀비를 제거해야, 다음 행성으로 넘어갈 수 있습니다.");
        _TipList.Add("캐릭터 선택씬에서 캐릭터들의 능력치를 보석으로 영구적으로 성장시킬 수 있습니다.");
        _TipList.Add("레벨 3이 되면 고급 기술을 사용할 수 있습니다.");
        
        _TipList.Add("죽을 경우, 캐릭터의 모든 레벨 경험치 성장값은 사라지게 됩니다.");
        _TipList.Add("적을 뒤에서 공격할 경우, 막대한 피해를 입힐 수 있습니다.");
        _TipList.Add("카오스가 될 경우, 인간들로부터도 공격받게 됩니다.");
        _TipList.Add("게임을 삭제할 경우, 모든 데이터가 사라지므로 주의하세요.");
        _TipList.Add("비록 죽더라도, 보석을 사용하여 성장시켜 놓은 스탯은 사라지지 않습니다.");
        
        _TipList.Add("부활 횟수에는 제한이 있습니다.");
        
        _TipList.Add("에이미의 검은 그녀의 INT가 높을수록 점점 커집니다.");
        _TipList.Add("츠유는 INT가 높을수록 매스 아이스 미사일을 많이 소환합니다.");
        _TipList.Add("아키는 INT가 높을수록 마법진을 많이 소환합니다.");
        _TipList.Add("파예의 특수 공격은 액션 도중 적에게 스턴당하지 않습니다.");
        _TipList.Add("레이지의 가속 스킬은 시전할 때마다 시간이 누적됩니다.");
        _TipList.Add("후미코의 전격 마법은 적들이 밀집해 있을 때 효과적입니다.");
        _TipList.Add("다크엘프 마사로 은신해있는 상태에서 적의 뒤를 공격하면 대박입니다.");
        _TipList.Add("아이린의 암흑 마법은 적들을 가둘 수 있습니다.");
        _TipList.Add("아키의 주특기는 자기에게 다가오는 적들을 멀리 날려버리는 것입니다.");

        _TipList.Add("INT가 높을수록 마법 공격력이 증가합니다.");
        _TipList.Add("STR이 높을수록 물리 공격력이 증가합니다.");
        _TipList.Add("WIS가 높을수록 최대 마나와 마나 차는 속도가 증가합니다.");
        _TipList.Add("CON이 높을수록 좀더 많은 양의 HP를 갖습니다.");
        _TipList.Add("CON이 높을수록 스턴을 잘 당하지 않고, 금방 일어납니다.");
        _TipList.Add("DEX가 높을수록 더 빨리 때립니다.");
        _TipList.Add("DEX가 높을수록 적의 공격을 회피할 확률이 증가합니다.");
    }
    
    public  void    CallUIGameOverWindow()
    {
        gameObject.SetActive(true);
        _GameManager._DataManager._BGMManager.SoundPlay(5);
        
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1 and always lands inside the list.
        _TipText.text = _TipList[Random.Range(0, _TipList.Count)];
        // The score gets a fixed "000" prefix rather than padding: 42 shows as 00042 and 1234 as
        // 0001234.
        _ScoreText.text = "000" + _GameManager._DataManager._CurrentScore;
        
        // Score and play count are reported on every call, so a run that reaches this window
        // several times before its last death reports several times.
        _GameManager._DataManager.ReportScoreToRank(_GameManager._DataManager._CurrentScore);
        _GameManager._DataManager.ReportHowManyPlayTimes(_GameManager._DataManager._PlayCount);
        
        // The description shows the count over a fixed 2, so one remaining shows as (1/2). At zero
        // the button is both covered and disabled.
        if (_GameManager._residualResurrectionCount > 0)
        {
            _ResurrectBTNCover.SetActive(false);
            _ResurrectBTN.enabled = true;
            _ResurrectDesText.text = "부활 가능(" + _GameManager._residualResurrectionCount + "/2)";
            _ReTryGuideText.text = "부활해서 좀비들을 쓸어버리세요!";
            _HeaderText.text = "죽음의 문턱에 서다";
        }
        else
        {
            _ResurrectBTNCover.SetActive(true);
            _ResurrectBTN.enabled = false;
            _ResurrectDesText.text = "부활 불가";
            _ReTryGuideText.text = "더 이상 부활이 불가능합니다.";
            _HeaderText.text = "우주의 먼지가 되다";
        }
        
    }
    
    public  void    ShowMeRankBoard()
    {
        _GameManager._DataManager._BGMManager.SoundPlay(0);
        _GameManager._DataManager.PlzShowLeaderboardUI(0);
    }
}
