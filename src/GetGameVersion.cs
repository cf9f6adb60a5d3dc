/*
 * Writes a localized version label and the build time in ticks into this object's text, refreshing
 * at start and on each localize event while enabled.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using System;
 
 public class GetGameVersion : MonoBehaviour
 {
     private TextMeshProUGUI m_text = null;

     private void OnEnable() {
         LocalizationManager.OnLocalizeEvent += UpdateVersionText;
     }

     private void OnDisable() {
         LocalizationManager.OnLocalizeEvent -= UpdateVersionText;
     }
 
     private void Start()
     {
         UpdateVersionText();
     }

     private void UpdateVersionText() {
         // Does nothing when this object has no TextMeshProUGUI.
         if(TryGetComponent(out m_text))
         {
                    m_text.text = string.Format("{0} {1}\n<size=12>{2}</size>", LocalizationManager.GetTranslation("Version"), "1.14.0c", BuildInfo.BuildTime.Ticks);
         }
     }
 }
