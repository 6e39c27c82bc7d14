/*
 * Stand-in for the pad's native library XInputInterface: keeps one state per player, set by the host,
 * and the last motor strengths each player was given.
 * Exports read by the runtime (Imports.cs): XInputGamePadGetState, XInputGamePadSetState.
 * Host-side exports: XInputHostSetState (set a player's state; connected 0 unplugs the pad),
 * XInputHostGetMotors (read back a player's motors).
 */
#include <stdint.h>
#include <string.h>

typedef struct
{
    uint32_t packetNumber;
    uint16_t buttons;
    uint8_t leftTrigger;
    uint8_t rightTrigger;
    int16_t thumbLX;
    int16_t thumbLY;
    int16_t thumbRX;
    int16_t thumbRY;
} PadState;

#define PLAYERS 4
#define ERROR_DEVICE_NOT_CONNECTED 1167u

static PadState states[PLAYERS];
static int connected[PLAYERS];
static float motors[PLAYERS][2];

uint32_t XInputGamePadGetState(uint32_t player, PadState *state)
{
    memset(state, 0, sizeof(*state));
    if (player >= PLAYERS || !connected[player])
        return ERROR_DEVICE_NOT_CONNECTED;
    *state = states[player];
    return 0;
}

void XInputGamePadSetState(uint32_t player, float leftMotor, float rightMotor)
{
    if (player >= PLAYERS || !connected[player])
        return;
    motors[player][0] = leftMotor;
    motors[player][1] = rightMotor;
}

void XInputHostSetState(uint32_t player, int32_t isConnected, const PadState *state)
{
    if (player >= PLAYERS)
        return;
    connected[player] = isConnected != 0;
    states[player] = *state;
}

void XInputHostGetMotors(uint32_t player, float *leftMotor, float *rightMotor)
{
    *leftMotor = player < PLAYERS ? motors[player][0] : 0;
    *rightMotor = player < PLAYERS ? motors[player][1] : 0;
}
