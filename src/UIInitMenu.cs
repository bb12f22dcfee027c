using IFaceBookHelper;
using UnityEngine;

public class UIInitMenu : CavansTweenBase{
    
}
