using UnityEngine;

/// <summary>
/// The first-run tutorial: its pages are shown one at a time, each going on with nextPage. After
/// the last one the intro counts as seen, which StartGame reads to skip it on later starts.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public MainManager mainManager;
    public DataManager _dM;

    public GameObject[] pages;

    int currentPage;

    public void StartTutorial()
    {
        currentPage = 0;
        for( int i = 0; i < pages.Length; i++ )
            pages[i].SetActive( i == 0 );
    }

    public void nextPage()
    {
        pages[currentPage].SetActive( false );
        currentPage++;
        if( currentPage < pages.Length )
        {
            pages[currentPage].SetActive( true );
            return;
        }
        _dM.myPlayerData.showedIntro = true;
        _dM.SaveJson();
        gameObject.SetActive( false );
        mainManager.showPlayPanel();
    }
}
