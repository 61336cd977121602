/*
 * Fills up to three news rows with random sentences chosen for the player's account level. Refresh
 * picks a LevelNews set from LevelSet and draws a random subset of its word IDs with
 * getRandomOrder. It expands each word's {Name:min~max} placeholders through getCompleteSentence
 * and getRandomWord, then writes the sentence to every Text of a row. The work is skipped unless
 * the account level or the language changed since the last run.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIReportNews : MonoBehaviour
{
    public UIReportNewsItem[] Items;
    [System.Serializable]

    public class LevelNews
    {
        public int[] StringID;
        public int AllowLevel;
    }
    [SerializeField]
    public List<LevelNews> LevelSet;
    App App;
    int refreshedLevel = -1;
    int refreshedLang = -1;

    void Awake()
    {
        App = App.Instance;
    }

    void OnEnable()
    {
        // Application.isEditor is true both in edit mode and in play mode inside the editor. With
        // ExecuteInEditMode, this keeps the inspector list sorted by AllowLevel there. Refresh
        // does not depend on this order, since it sorts its own copy.
        if (Application.isEditor)
        {
            LevelSet.Sort(delegate (LevelNews set1, LevelNews set2)
            {
                return set1.AllowLevel.CompareTo(set2.AllowLevel);
            });
        }
    }

    public void Refresh()
    {
        int accountLevel = App.UserProperty.AccountLevel;
        eLang lang = PhoneInfo.Language;
        // refreshedLevel and refreshedLang start at -1, so a first call with a non-negative level
        // and language number always builds the rows.
        if (refreshedLevel == accountLevel && refreshedLang == (int)lang) return;
        refreshedLevel = accountLevel;
        refreshedLang = (int)lang;

        List<LevelNews> sortedSet = new List<LevelNews>(LevelSet);
        sortedSet.Sort(delegate (LevelNews set1, LevelNews set2)
        {
            return set1.AllowLevel.CompareTo(set2.AllowLevel);
        });

        // Picks the first set whose AllowLevel is at or above the account level. When the level is
        // beyond every set, the last set, the highest, is taken.
        int levelSetIndex = sortedSet.Count - 1;
        for (int i = 0; i < sortedSet.Count; i++)
        {
            if (accountLevel <= sortedSet[i].AllowLevel)
            {
                levelSetIndex = i;
                break;
            }
        }

        int[] stringIDSet = sortedSet[levelSetIndex].StringID;
        // Random.Range with ints excludes its upper bound, so this draws from 1 to the set's
        // length and caps the result at 3. For example, a set of 5 IDs gives 1, 2 or 3 rows, with
        // 3 covering every draw from 3 to 5.
        int itemCount = Mathf.Min(3, UnityEngine.Random.Range(1, stringIDSet.Length + 1));
        int[] randOrder = getRandomOrder(itemCount, stringIDSet.Length);

        for (int i = 0; i < Items.Length; i++)
        {
            if (i + 1 > itemCount)
            {
                Items[i].Obj.SetActive(false);
            }
            else
            {
                Items[i].Obj.SetActive(true);

                int setOrder = randOrder[i];
                string format = App.Lang.Word(stringIDSet[setOrder]);
                string joke = getCompleteSentence(format);

                // All Joke texts of a row get the same sentence, so the two copies that
                // UIReportNewsItem scrolls match.
                for (int j = 0; j < Items[i].Joke.Length; j++)
                {
                    Items[i].Joke[j].text = joke;
                }
            }
        }
    }
    /// <summary>
    /// Returns count distinct indices below max, in a uniformly shuffled order.
    /// </summary>
    int[] getRandomOrder(int count, int max)
    {
        int[] order = new int[count];

        List<int> orgSet = new List<int>();
        for (int i = 0; i < max; i++)
        {
            orgSet.Add(i);
        }

        // A Fisher–Yates shuffle of 0 to max-1; the first count entries are then taken. count must
        // not exceed max, and Refresh keeps this by drawing count from the set's length.
        for (int i = orgSet.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            int temp = orgSet[i];
            orgSet[i] = orgSet[j];
            orgSet[j] = temp;
        }

        for (int i = 0; i < count; i++)
        {
            order[i] = orgSet[i];
        }

        return order;
    }
    /// <summary>
    /// Placeholder names, each with the word ID base that its index is added to. Num instead yields
    /// a plain random number.
    /// </summary>
    public enum eWord
    {
        Area = 80200,
        Char = 80300,
        Who = 80400,
        Paper = 80500,
        Num = 80501,
    }
    struct WrapWord
    {
        public eWord Type;
        public int Min;
        public int Max;
    }
    string getCompleteSentence(string sentence)
    {
        // Scans for placeholders of the form {Name:min~max}, keyed by their full text so that
        // Replace can swap each one out. For example, "{Area:1~3}" becomes Type Area, Min 1, Max
        // 3. A brace without this full shape adds no entry and stays in the text. Both bounds go
        // through int.Parse, so text that is not a number throws.
        Dictionary<string, WrapWord> needConvWord = new Dictionary<string, WrapWord>();
        for (int i = 0; i < sentence.Length; i++)
        {
            if (sentence[i] == '{')
            {
                string entireWord = "{";
                string wordInBrace = string.Empty;
                WrapWord wrapWord = new WrapWord();
                bool wordClosed = false;

                for (int j = i + 1; j < sentence.Length; j++)
                {
                    entireWord += sentence[j];
                    if (sentence[j] == ':')
                    {
                        foreach (eWord wordType in System.Enum.GetValues(typeof(eWord)))
                        {
                            string wordName = System.Enum.GetName(typeof(eWord), wordType);
                            if (string.Equals(wordInBrace, wordName))
                            {
                                wrapWord.Type = wordType;
                                break;
                            }
                        }

                        int minNum = 0;
                        int maxNum = 0;
                        string numString = string.Empty;
                        for (int k = j + 1; k < sentence.Length; k++)
                        {
                            entireWord += sentence[k];
                            if (sentence[k] != '~')
                            {
                                numString += sentence[k];
                            }
                            else
                            {
                                minNum = int.Parse(numString);
                                wrapWord.Min = minNum;

                                string numString2 = string.Empty;
                                for (int l = k + 1; l < sentence.Length; l++)
                                {
                                    entireWord += sentence[l];
                                    if (sentence[l] != '}')
                                    {
                                        numString2 += sentence[l];
                                    }
                                    else
                                    {
                                        maxNum = int.Parse(numString2);
                                        wrapWord.Max = maxNum;
                                        // The same placeholder twice in one sentence is kept
                                        // once, and Replace fills both with one word.
                                        needConvWord[entireWord] = wrapWord;
                                        // Moves the outer scan past the closing brace so the
                                        // placeholder's characters are not scanned again.
                                        i = l;
                                        wordClosed = true;
                                        break;
                                    }
                                }
                                if (wordClosed) break;
                            }
                        }
                        if (wordClosed) break;
                    }
                    else
                    {
                        wordInBrace += sentence[j];
                    }
                }
            }
        }

        string result = sentence;
        foreach (var kv in needConvWord)
        {
            result = result.Replace(kv.Key, getRandomWord(kv.Value));
        }

        return result;
    }
    string getRandomWord(WrapWord wrapWord)
    {
        if (wrapWord.Type == eWord.Num)
        {
            // For Num the upper bound is exclusive, so {Num:1~5} gives 1 to 4.
            return UnityEngine.Random.Range(wrapWord.Min, wrapWord.Max).ToString();
        }
        else
        {
            int stringOffset = (int)wrapWord.Type;
            // Word placeholders include Max, so {Area:1~3} picks word ID 80201, 80202 or 80203.
            int stringIndex = UnityEngine.Random.Range(wrapWord.Min, wrapWord.Max + 1);
            int stringID = stringOffset + stringIndex;
            return App.Lang.Word(stringID);
        }
    }
}
