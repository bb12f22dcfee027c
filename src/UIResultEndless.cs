/*
 * Switches between the endless-mode result panels. Each ShowDetailN activates only its own panel
 * (1, 3, 4 or 5) and starts that panel's result display, while ShowDetail2 hides all four.
 * detail3's box is hidden on Awake, in HideAll and before panel 4 or 5 is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResultEndless : MonoBehaviour
{

   public GameObject detail1Go;
   public GameObject detail3Go;
   public GameObject detail4Go;
   public GameObject detail5Go;

   private UIResultEndlessDetail1 detail1;
   private UIResultEndlessDetail3 detail3;
   private UIResultEndlessDetail4 detail4;
   private UIResultEndlessDetail5 detail5;
	// Use this for initialization
	void Awake ()
	{
	   detail1Go.SetActive(false);
	   detail3Go.SetActive(false);
	   detail4Go.SetActive(false);
	   detail5Go.SetActive(false);

      // Only detail3 is looked up lazily, so HideAll still works if it is called before Awake has
      // run.
      detail1 = detail1Go.GetComponent<UIResultEndlessDetail1>();
      if (detail3 == null)
      {
         detail3 = detail3Go.GetComponent<UIResultEndlessDetail3>();
      }
      detail4 = detail4Go.GetComponent<UIResultEndlessDetail4>();
      detail5 = detail5Go.GetComponent<UIResultEndlessDetail5>();
      
      //宝箱
      detail3.HideBox();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   public void HideAll()
   {
      if (detail3 == null)
      {
         detail3 = detail3Go.GetComponent<UIResultEndlessDetail3>();
      }
      // The box is hidden before its panel is deactivated.
      detail3.HideBox();

      detail1Go.SetActive(false);
      detail3Go.SetActive(false);
      detail4Go.SetActive(false);
      detail5Go.SetActive(false);
   }

   public void ShowDetail1()
   {
      detail1Go.SetActive(true);
      detail3Go.SetActive(false);
      detail4Go.SetActive(false);
      detail5Go.SetActive(false);
      detail1.StartShowResult();
   }

   public void ShowDetail2(bool isBtnShow)
   {
      detail1Go.SetActive(false);
      detail3Go.SetActive(false);
      detail4Go.SetActive(false);
      detail5Go.SetActive(false);
   }

   public void ShowDetail3()
   {
      detail1Go.SetActive(false);
      detail3Go.SetActive(true);
      detail4Go.SetActive(false);
      detail5Go.SetActive(false);
      detail3.StartShowResult();
   }

   /// <summary>
   /// boxType is passed straight through to detail4.
   /// </summary>
   public void ShowDetail4(int boxType)
   {
      detail3.HideBox();
      detail1Go.SetActive(false);
      detail3Go.SetActive(false);
      detail4Go.SetActive(true);
      detail5Go.SetActive(false);
      detail4.StartShowResult(boxType);
   }

   public void ShowDetail5()
   {
      detail3.HideBox();
      detail1Go.SetActive(false);
      detail3Go.SetActive(false);
      detail4Go.SetActive(false);
      detail5Go.SetActive(true);
      detail5.StartShowResult();
   }


}
