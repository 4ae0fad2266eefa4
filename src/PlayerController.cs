/*
 * Player unit driven by the Input System. Its callbacks cast the four skill slots and record the
 * pointer. Update reads the Move action each frame, moves the CharacterController, and turns the
 * player toward the cursor or along the stick. Pickups are gated by faith, stacked into the
 * inherited item list, and followed by a stat recalculation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : Unit
{
    Camera camera;
    PlayerInput playerInput;
    InputAction moveAction;

    public int faith;
    public int availableFaith;

    Vector3 mousePosition;

    #region INPUT INVOCATIONS
    /// <summary>
    /// Update overwrites moveDirection from the Move action each frame, so this value lasts only
    /// until then.
    /// </summary>
    public void OnMove(InputAction.CallbackContext context)
    {
        moveDirection = new Vector3(context.ReadValue<Vector2>().x, 0f, context.ReadValue<Vector2>().y);
    }

    public void OnAttack(InputAction.CallbackContext context)
    {
        // started fires once per press, so holding the button casts once; Skill.Cast also ignores
        // presses during cooldown.
        if (context.started)
        {
            if (skills[0] != null)
                skills[0].Cast();
        }
    }

    public void OnSecondary(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            if (skills[1] != null)
                skills[1].Cast();
        }
    }

    public void OnUtility(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            if (skills[2] != null)
                skills[2].Cast();
        }
    }

    public void OnSpecial(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            if (skills[3] != null)
                skills[3].Cast();
        }
    }

    public void OnLook(InputAction.CallbackContext context)
    {
        // Gamepads aim by movement direction, so only mouse pointer positions are kept.
        if (playerInput.currentControlScheme != "Keyboard&Mouse")
        {
            return;
        }
        
        mousePosition = new Vector3(context.ReadValue<Vector2>().x, context.ReadValue<Vector2>().y, 0f);
    }
    #endregion

    public void OnHealthChanged(bool damaged)
    {
        Debug.Log("Ouch");
    }

    IEnumerator DisableMovement(float duration)
    {
        moveAction.Disable();
        yield return new WaitForSeconds(duration);
        moveAction.Enable();
    }

    protected override void Awake()
    {
        base.Awake();

        // Player skills filter their hits by this mask and strike only enemies.
        layerMask = LayerMask.GetMask("Enemy");
        playerInput = GetComponent<PlayerInput>();
        moveAction = playerInput.actions["Move"];
        camera = Camera.main;
    }

    void Update()
    {
        Vector3 direction = new Vector3(playerInput.actions["Move"].ReadValue<Vector2>().x, 0, playerInput.actions["Move"].ReadValue<Vector2>().y);

        direction = direction.normalized;
        direction *= moveSpeed * moveScale;
        // Constant downward pull, because CharacterController.Move applies no gravity by itself.
        direction.y = -9.8f;

        moveDirection = direction;

        controller.Move(moveDirection * Time.deltaTime);

        switch (playerInput.currentControlScheme)
        {
            case "Keyboard&Mouse":

                RaycastHit hit;

                // Faces the surface point under the cursor, flattened to the player's height so
                // the rotation stays level.
                Physics.Raycast(camera.ScreenPointToRay(mousePosition), out hit);
                Vector3 targetPoint = new Vector3(hit.point.x, transform.position.y, hit.point.z);

                transform.rotation = Quaternion.LookRotation(targetPoint - transform.position);

                break;

            case "Gamepad":

                // LookRotation needs a nonzero vector, so the player keeps its facing while
                // standing still.
                if (moveDirection.x != 0f || moveDirection.z != 0f)
                    transform.rotation = Quaternion.LookRotation(new Vector3(moveDirection.x, 0f, moveDirection.z));

                break;
        }
    }

    public bool TryAddItem(ItemStats newItem)
    {
        // An item whose corruption exceeds availableFaith is refused, and the false result leaves
        // the pickup in the world.
        if (newItem.corruption > availableFaith)
        {
            return false;
        }

        foreach (Item item in items)
        {
            if (item.param.itemName == newItem.itemName)
            {
                item.count++;
                CalculateStats();
                return true;
            }
        }

        Item addItem = new Item();
        addItem.param = newItem;
        addItem.count = 1;
        items.Add(addItem);
        // Recalculating also refills health, because CalculateStats sets health to the new
        // maximum.
        CalculateStats();

        return true;
    }
}
