/*
 * Plays the intro as a state machine in Update: after a click the logo flies off, the camera drops
 * to the hills and zooms in, the castle doors scene appears and opens, the camera zooms again
 * while the interior fades, a crown animation and a comic play, and finally intro_girl_boy is
 * enabled. States are tested by consecutive if blocks, so a state entered without a return also
 * runs in the same frame. startCameraZoom and currentStateTime are reused, each reset at the start
 * of the phase that needs them.
 */
using UnityEngine;

public class move_camera_intro : MonoBehaviour
{
    private enum State
    {
        MoveLogo, //движение логотипа до клика
        MoveLogoAndCloudsAfterTouch, //движение логотипа и облаков после клика
        MoveCameraDown, //камера движется вниз
        DelayBeforeZoom, //небольшая задержка перед приближением
        ZoomStepOne, //приближение к чёрному многоточию и замки
        DoorsScene, //отдаление для открытия замков
        DoorsOpen, //замки открываются
        ZoomStepTwo, //приближение к замку
        ZoomStepTwoAndFade, //отдаление и растворение открытого замка
        CrownAnimation, //анимация жмурика
        ComicsOnThrone,
        MenuScene //замок растворяется и мы переходим в меню 
    }
    private State state;
    /// <summary>
    /// Created lazily in the ComicsOnThrone state; null means the comic has not started yet.
    /// </summary>
    private comics_player player;

    public GameObject comicsOnThronePrefab; //этот комикс будет на престоле

    public float moveDownSpeedFactor; //коэффициент скорости движения камеры вниз
    public float zoomStepOneFinal; //ортографический размер камеры конечный для первого этапа
    public float zoomStepTwoFinal; //ортографический размер камеры конечный для второго этапа
    public float zoomOffsetYFactor; //коэффициент отступа камеры по Игреку при завершении зумирования
    public float endCameraY; //конечный игрик камеры
    public AudioClip clickSound; //звук клика

    public GameObject skyScene;
    public GameObject castleObject;
    public GameObject backhills;
    public GameObject chairScene; //сцена с креслом
    public GameObject mouseCrown;
    public GameObject mouseCrownFinal;
    public GameObject movingLogoObject; //движущийся логотип
    public GameObject insideObject; //сцена внутри замка
    public GameObject skyObject;
    public GameObject doorScene; //объект на сцене замка с дверьми
    public GameObject doorLeft; //левая дверь замка
    public GameObject doorRight; //правая дверь замка
    public GameObject circleCloudsContainer; //облака которые двигаются за логотипом
    public GameObject[] knightObjects;
    /// <summary>
    /// When false, the MoveLogo state ends on the first frame without a click.
    /// </summary>
    public bool waitForTouchWhenLogo = true;

    public float zoomStepOneDuration; //время зума на первом этапе
    public float zoomStepTwoDuration; //время зума на втором этапе
    public float delayBeforeZoomDuration; //время задержки перед первым зумом
    public float doorSpeed; //скорость движения двери
    public float doorOpenTime; //время за которое открываются двери
    public float mouseAnimationDuration; //продолжительность анимации жмурика

    float currentZoomStepOneTime; //текущее время выполнения зума первой части
    float currentZoomStepTwoTime;
    float startCameraZoom; //изначальный зум камеры
    float endCameraZoom;
    float currentDelayTime;
    /// <summary>
    /// Seconds spent in the current state; reset on each transition that uses it.
    /// </summary>
    float currentStateTime;

    // Use this for initialization
    void Start()
    {
        float w = skyObject.renderer.bounds.size.x;
        // The camera is first sized so the sky fills its width.
        startCameraZoom = camera_utils.getCameraOrthographicSizeByWidth(w);
        Camera.main.orthographicSize = startCameraZoom;
        //вычисляем координату Y камеры так, чтобы верх неба был на верхней границе
        float y = skyObject.renderer.bounds.size.y * 0.5f + skyObject.transform.position.y - Camera.main.orthographicSize;
        Camera.main.transform.Translate(new Vector3(0, y, 0));
        currentDelayTime = currentZoomStepOneTime = currentZoomStepTwoTime = 0;
        state = State.MoveLogo;

        moveLogoObject();
    }

    void moveLogoObject()
    {
        // Acts only in the MoveLogo state; from Start it stops the logo's movement script and
        // shifts the logo up by 1700 units.
        if (state == State.MoveLogo)
        {
            movingLogoObject.GetComponent<move_logo_intro>().enabled = false;
            movingLogoObject.transform.Translate(new Vector3(0, 1700, 0));
        }
    }

    void moveCircleClouds()
    {
    }

    void zoomStepOne()
    {
        currentZoomStepOneTime += Time.deltaTime;
        //коэффициент сглаживания
        float factor = 1.0f / (1.0f + currentZoomStepOneTime / zoomStepOneDuration);
        // Eases from startCameraZoom to zoomStepOneFinal: with t as the elapsed fraction, size =
        // (start - final)(1 - t)/(1 + t) + final, so start 10, final 4 and t 0.5 give 6, and t 1
        // gives exactly the final size.
        Camera.main.orthographicSize = (startCameraZoom - zoomStepOneFinal) * (1.0f - currentZoomStepOneTime / zoomStepOneDuration) * factor + zoomStepOneFinal;

        // Keeps the bottom edge of the view on the bottom edge of backhills while the size
        // shrinks.
        float newY = backhills.transform.position.y - backhills.renderer.bounds.size.y * 0.5f + Camera.main.orthographicSize;

        Camera.main.transform.Translate(new Vector3(0, newY - Camera.main.transform.position.y, 0), Space.World);
    }

    void zoomStepTwo()
    {
        // Linear in time and not clamped, so when starting above the target the size drops below
        // zoomStepTwoFinal after zoomStepTwoDuration, which is what Update checks to end this
        // zoom.
        Camera.main.orthographicSize = (startCameraZoom - zoomStepTwoFinal) * (1.0f - currentZoomStepTwoTime / zoomStepTwoDuration) + zoomStepTwoFinal;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) || !waitForTouchWhenLogo)
        {
            if (state == State.MoveLogo)
            {
                state = State.MoveLogoAndCloudsAfterTouch;
                moveCircleClouds();
                // The logo's physics components are removed so that move_logo_intro alone drives
                // it.
                Destroy(movingLogoObject.GetComponent<SpringJoint>());
                Destroy(movingLogoObject.GetComponent<Rigidbody>());
                movingLogoObject.GetComponent<move_logo_intro>().enabled = true;
                moveLogoObject();

                // If a logo_main_menu object exists, it replaces the scene's own logo and gets the
                // same treatment.
                if (GameObject.Find("logo_main_menu"))
                {
                    Destroy(movingLogoObject);
                    movingLogoObject = GameObject.Find("logo_main_menu");
                    Destroy(movingLogoObject.GetComponent<SpringJoint>());
                    Destroy(movingLogoObject.GetComponent<Rigidbody>());
                    movingLogoObject.GetComponent<move_logo_intro>().enabled = true;
                }
            }
        }
        if (state == State.MoveLogoAndCloudsAfterTouch)
        {
            moveLogoObject();

            //if the logo is out the screen
            float logoHalfWidth = movingLogoObject.renderer.bounds.size.x * 0.5f;
            float skyHalfWidth = skyObject.renderer.bounds.size.x * 0.5f;
            // The logo counts as gone when its right edge passes -skyHalfWidth, which is the sky's
            // left edge if the sky is centered at x 0.
            if (movingLogoObject.transform.position.x + logoHalfWidth < -skyHalfWidth)
            {
                state = State.MoveCameraDown;
                movingLogoObject.GetComponent<move_logo_intro>().enabled = false;
            }
        }
        if (state == State.MoveCameraDown)
        {
            // camY is the bottom edge of the view.
            float camY = Camera.main.transform.position.y - Camera.main.orthographicSize;
            // The target is the backhills bottom plus one frame's step, so the last step down
            // cannot carry the view below the hills.
            float newY = backhills.transform.position.y - backhills.renderer.bounds.size.y * 0.5f + Time.deltaTime * moveDownSpeedFactor;
            if (camY > newY) //не долеты до crossHills
            {
                Camera.main.transform.Translate(new Vector3(0, -Time.deltaTime * (moveDownSpeedFactor), 0));
            }
            else
            {
                // With no return, DelayBeforeZoom also starts counting in this same frame.
                state = State.DelayBeforeZoom;
            }
        }
        if (state == State.DelayBeforeZoom)
        {
            currentDelayTime += Time.deltaTime;
            if (currentDelayTime > delayBeforeZoomDuration)
            {
                state = State.ZoomStepOne;
            }
        }
        if (state == State.ZoomStepOne)
        {
            if (currentZoomStepOneTime >= zoomStepOneDuration)
            {
                state = State.DoorsScene;
                GetComponent<visual_manager>().playSoundEffect("intro_open_door", 0.25f);
                // The door zoom starts from wherever step one ended and targets a size that fits
                // the door scene's width.
                startCameraZoom = Camera.main.orthographicSize; 
                endCameraZoom = camera_utils.getCameraOrthographicSizeByWidth(parallaxer.getObjectBounds(doorScene, true).size.x);
                doorScene.GetComponent<appear_object>().enabled = true;
                // Centers the door scene on the camera; the two-argument Vector3 puts it at z 0.
                doorScene.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
                doorScene.SetActive(true);
                skyScene.GetComponent<disappear_object>().enabled = true;
                currentStateTime = 0;
                return;
            }
            else
            {
                zoomStepOne();
            }
        }
        if (state == State.DoorsScene)
        {
            currentStateTime += Time.deltaTime;
            // While appear_object stays enabled, the size moves linearly from start to end over
            // its duration, e.g. 3 to 5 over 2 s gives 4 after 1 s; once it is disabled the doors
            // start opening.
            if (doorScene.GetComponent<appear_object>().enabled)
                Camera.main.orthographicSize = startCameraZoom - (startCameraZoom - endCameraZoom) * (currentStateTime) / doorScene.GetComponent<appear_object>().duration;
            else
            {
                currentStateTime = 0;
                state = State.DoorsOpen;
                GetComponent<visual_manager>().playSoundEffect("intro_bayonnet", 0.25f);
                insideObject.SetActive(true);
                // Knight animators start only now, when the inside scene becomes active.
                for (int i = 0; i < knightObjects.Length; ++i)
                {
                    knightObjects[i].GetComponent<Animator>().enabled = true;
                }
            }
        }
        if (state == State.DoorsOpen)
        {
            currentStateTime += Time.deltaTime;
            if (currentStateTime > doorOpenTime)
            {
                startCameraZoom = Camera.main.orthographicSize;
                state = State.ZoomStepTwo;
                currentZoomStepTwoTime = 0;

                // Scales the target by the screen's aspect; for 1920 by 1080 the factor is 1080 ×
                // 1.25 / 1920 ≈ 0.70. This runs once, on entering ZoomStepTwo.
                zoomStepTwoFinal *= (Screen.height * 1.25f / Screen.width); //нужно, чтобы не захватывалось лишнее по бокам
                return;
            }
            else
            {
                // Each door moves doorSpeed units per second, in opposite directions along x.
                Vector3 dir = new Vector3(Time.deltaTime * doorSpeed, 0);
                doorLeft.transform.position = doorLeft.transform.position - dir;
                doorRight.transform.position = doorRight.transform.position + dir;
            }
        }
        if (state == State.ZoomStepTwo || state == State.ZoomStepTwoAndFade)
        {
            currentZoomStepTwoTime += Time.deltaTime; //сколько времени прошло с начала второго зума
            currentStateTime += Time.deltaTime; //сколько прошло времени со смены состояния
            
            // Only ZoomStepTwo tests the end; in ZoomStepTwoAndFade the camera size is left
            // unchanged.
            if (Camera.main.orthographicSize < zoomStepTwoFinal && state == State.ZoomStepTwo)
            {
            //End condition
                state = State.ZoomStepTwoAndFade;
                insideObject.GetComponent<disappear_object>().enabled = true;
                foreach (GameObject knightObject in knightObjects)
                {
                    Destroy(knightObject); //Уничтожаем самих рыцарей
                }
                currentStateTime = 0;
                return;
            }
            else
            {
                if (state == State.ZoomStepTwo)
                    zoomStepTwo();
            }

            // The fade state lasts as long as the interior's disappear_object duration.
            if (state == State.ZoomStepTwoAndFade && insideObject.GetComponent<disappear_object>().duration < currentStateTime)
            {
                insideObject.SetActive(false);
                mouseCrown.SetActive(true);
                state = State.CrownAnimation;
                currentStateTime = 0;
                mouseCrown.GetComponent<Animator>().enabled = true;
                return;
            }
        }
        if (state == State.CrownAnimation)
        {
            currentStateTime += Time.deltaTime;
            if (currentStateTime > mouseAnimationDuration)
            {
                // The plain crown fades out while the final crown fades in.
                mouseCrown.GetComponent<disappear_object>().enabled = true;
                mouseCrownFinal.GetComponent<appear_object>().enabled = true;
                mouseCrownFinal.SetActive(true);
                state = State.ComicsOnThrone;
                currentStateTime = 0;
                return;
            }
        }
        if (state == State.ComicsOnThrone)
        {
            currentStateTime += Time.deltaTime;
            // The comic waits until mouseCrownFinal has finished appearing.
            if (currentStateTime < mouseCrownFinal.GetComponent<appear_object>().duration)
                return;

            // Runs once, because player stays non-null afterwards, so later frames only poll for
            // the end.
            if (player == null)
            {
                GetComponent<visual_manager>().play("name_again", 0f, float.MaxValue);
                player = new comics_player(comicsOnThronePrefab, GetComponent<visual_manager>());
                player.play();
            }

            // The scene ends only when the comic has finished and visual_manager has no sound
            // playing.
            if (player.finished() && !GetComponent<visual_manager>().isPlaying())
            {
                state = State.MenuScene;
                return;
            }
        }
        if (state == State.MenuScene)
        {
            // Reached on the frame after MenuScene is set, because of the return above; control
            // passes to intro_girl_boy and this component stops.
            GetComponent<intro_girl_boy>().enabled = true;
            this.enabled = false;
        }
    }
}
