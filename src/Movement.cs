/*
 * Moves a first-person player with a CharacterController and turns the camera with the mouse,
 * doing nothing while time is paused. Horizontal speed is rebuilt each frame from the input axes,
 * while vertical speed carries over between frames, so jumps and falls build up gravity.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    public float MovementMulti = 1f;
    public float walkingSpeed = 6f;
    public float runningSpeed = 10f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    public float lookSpeed = 2f;
    public float lookXLimit = 45f;

    CharacterController characterController;
    public Camera playerCamera;
    Vector3 moveDirection = Vector3.zero;

    float rotationX = 0;

    [HideInInspector]
    public bool canMove = true;
    void Start()
    {
        characterController = GetComponent<CharacterController>();

    }

    // Update is called once per frame
    void Update()
    {
        if(Time.timeScale > 0){
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            Vector3 right = transform.TransformDirection(Vector3.right);

            bool IsRunning = Input.GetKey(KeyCode.LeftShift);
            // The Vertical axis drives forward speed and the Horizontal axis drives sideways
            // speed; the speed flask in UI raises MovementMulti to 1.5.
            float curSpeedx = canMove ? (IsRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Vertical") * MovementMulti : 0;
            float curSpeedy = canMove ? (IsRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Horizontal") * MovementMulti : 0;
            float movementDirectionY = moveDirection.y;
            moveDirection = (forward * curSpeedx) + (right * curSpeedy);

            if(Input.GetButton("Jump") && canMove && characterController.isGrounded){
                moveDirection.y = jumpSpeed;
            }else{
                moveDirection.y = movementDirectionY;
            }

            if(!characterController.isGrounded){
                // Gravity is applied only while airborne: with 20 at 60 frames per second,
                // vertical speed drops by about 0.33 each frame.
                moveDirection.y -= gravity * Time.deltaTime;
            }
            characterController.Move(moveDirection * Time.deltaTime);


            if(canMove){
                rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
                // Pitch is clamped and applied to the camera alone, while yaw turns the whole
                // body.
                rotationX = Mathf.Clamp(rotationX,-lookXLimit, lookXLimit);
                playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
                transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
            }
        }   
    }
}
