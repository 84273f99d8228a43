/*
 * Tracks story progress for each target as a dictionary of Cinmelevel values: the cleared and
 * playing chapter and scene, the choices made and the endings reached. Each setter reads the
 * struct, changes fields and stores it back, because the dictionary hands out a copy of a struct
 * value. The List and Dictionary fields inside are shared references, so adding to them changes
 * the stored entry directly.
 */
using ENUM_GROUP;
using System;
using System.Collections.Generic;
using static ENUM_GROUP.TargetsName;

[Serializable]
public class UserInfomation_CinemaLevel
{
    public IDictionary<TargetsName, Cinmelevel> Level;

    [Serializable]
    public struct Cinmelevel
    {
        public List<int> clearChap;
        public int playChap, clearScene, playScene;
        public int startid;
        public int lovly;
        public Dictionary<int, int> choiceif;
        public List<int> endingChap;

        /// <summary>
        /// A null choice or endings argument becomes an empty collection, so later Add calls on
        /// these fields need no null check.
        /// </summary>
        public Cinmelevel(List<int> clearchap, int _playchap = 1, int _clearS = 0, int _playscene = 0, int _startid = 0, Dictionary<int, int> choice = null, int _lovly = 0, List<int> endings = null)
        {
            clearChap = clearchap;
            clearScene = _clearS;
            playChap = _playchap;
            playScene = _playscene;
            startid = _startid;
            if (choice == null)
            {
                choiceif = new Dictionary<int, int>();
            }
            else
            {
                choiceif = choice;
            }
            lovly = _lovly;
            if(endings == null)
            {
                endingChap = new List<int>();
            }
            else
            {
                endingChap = endings;
            }
        }
    }

    public void Save_SwitchKeyValue(int chapter, int caseid)
    {
        // Works on AManager.instance.targetLevel and records the case only for a chapter not yet
        // in choiceif, so the first choice is kept. The result is then stored under the current
        // basic.target.
        Cinmelevel temp = AManager.instance.targetLevel;

        if (temp.choiceif == null)
            temp.choiceif = new Dictionary<int, int>();

        if (!temp.choiceif.ContainsKey(chapter))
            temp.choiceif.Add(chapter, caseid);

        AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = temp;
    }


    public void create_Cinmea()
    {
        Level = new Dictionary<TargetsName, Cinmelevel>();
        // Each target starts with chapter 0 marked cleared and chapter 1 playing.
        Level.Add(Jang, new Cinmelevel(new List<int> {0},1,0,0,0,null,0,null));
        Level.Add(Phil, new Cinmelevel(new List<int> { 0 }, 1, 0, 0, 0, null, 0, null));
        Level.Add(Im, new Cinmelevel(new List<int> { 0 }, 1, 0, 0, 0, null, 0, null));
        Level.Add(Ban, new Cinmelevel(new List<int> { 0 }, 1, 0, 0, 0, null, 0, null));
    }

    public void swap_Cinema(TargetsName _Name)
    {
        List<int> temp = new List<int>();
        // Marks chapters 0 to 13 cleared (14 entries) and resets every other field to its start
        // value.
        for (int i = 0; i < 14; i++)
        {
            temp.Add(i);
        }
        Level[_Name] = new Cinmelevel(temp, 1, 0, 0, 0, null, 0, null);
    }

    public void create_Kail()
    {
        if(Level.ContainsKey(TargetsName.Ban))
        {
            UnityEngine.Debug.LogError("카일이 존재합니다.");
        }

        // Dictionary.Add throws on an existing key, so call this only when Ban is absent.
        Level.Add(TargetsName.Ban, new Cinmelevel(new List<int> { 0 }, 1, 0, 0, 0, null, 0, null));
    }

    public void set_SceneEnd(TargetsName _name , int _endscene)
    {
        Cinmelevel temp = Level[_name];
        temp.clearScene = _endscene;
        temp.playScene = 0;
        Level[_name] = temp;
    }

    public void set_ScenePlay(TargetsName _name, int _playscene)
    {
        Cinmelevel temp = Level[_name];
        temp.playScene = _playscene;
        Level[_name] = temp;
    }

    public void set_ChaptPlay(TargetsName _name, int _playchpat)
    {
        Cinmelevel temp = Level[_name];
        temp.playChap = _playchpat;
        Level[_name] = temp;
    }

    public void set_ChapterEnd(TargetsName _name, int _endchapter)
    {
        Cinmelevel temp = Level[_name];
        temp.clearChap.Add(_endchapter);
        temp.playScene = 1;
        temp.clearScene = 0;
        temp.playChap = 0;

        if (temp.endingChap == null)
        {
            temp.endingChap = new List<int>();
        }
        // Only chapters 9, 11 and 13 count as endings, and each is stored once. Ending chapter 11
        // twice adds 11 to clearChap twice but to endingChap once.
        if(_endchapter == 9 || _endchapter == 11 || _endchapter == 13)
        {
            if(!temp.endingChap.Contains(_endchapter))
            {
                temp.endingChap.Add(_endchapter);
            }
        }
        
        Level[_name] = temp;
    }
}
