/*
 * Resource subtype with no added members; it differs only by type.
 */
using UnityEngine;

public class Hormone : Resource {
}
